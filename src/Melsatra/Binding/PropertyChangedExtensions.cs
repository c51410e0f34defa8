namespace System.ComponentModel
{
	/// <summary>
	/// Declared in System.ComponentModel, the namespace its callers import.
	/// </summary>
	public static class PropertyChangedExtensions
	{
		/// <summary>
		/// Raises the event through the given handler; no handler, no call. The setters decide
		/// whether the value changed.
		/// </summary>
		public static void RaisePropertyChanged(this INotifyPropertyChanged sender, string propertyName, PropertyChangedEventHandler handler)
		{
			if (handler != null)
			{
				handler(sender, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
