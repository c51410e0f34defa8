/*
 * Stores a trader's level separately for each of ten worlds, one property per world id.
 */
namespace IXNETEC.Business
{
    public class UserTraderLevel
    {		
		public UserTraderLevel ()
		{
		}
			
		public int TraderId{ get; set; }
		public int LevelWm1{ get; set; }
		public int LevelWm2{ get; set; }
		public int LevelWm3{ get; set; }
		public int LevelWm4{ get; set; }
		public int LevelWm5{ get; set; }
		public int LevelWm6{ get; set; }
		public int LevelWm7{ get; set; }
		public int LevelWm8{ get; set; }
		public int LevelWm9{ get; set; }
		public int LevelWm10{ get; set; }

		/// <summary>
		/// Maps world ids 1 to 10 to their fields; any other id, including 0, returns 1, matching
		/// UserTrader's default. A field that was never set reads 0, not 1.
		/// </summary>
		public int GetLevel(int world){
			switch (world) {
				case 1://us
					return LevelWm1;
				case 2://Japan
					return LevelWm2;
				case 3://Spooky
					return LevelWm3;
				case 4://Egypt
					return LevelWm4;
				case 5://England
					return LevelWm5;
				case 6://WM6
					return LevelWm6;
				case 7://WM7
					return LevelWm7;
				case 8://WM8
					return LevelWm8;
				case 9: //WM9
					return LevelWm9;
				case 10: //WM10
					return LevelWm10;
			}
			return 1;
		}
    }
}
