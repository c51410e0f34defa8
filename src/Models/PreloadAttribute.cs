using System;

namespace IXNETEC.Models
{
    /// <summary>
    /// Marks a UserService property whose getter PreloadAsync calls once while the game loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PreloadAttribute : Attribute
    {
    }
}
