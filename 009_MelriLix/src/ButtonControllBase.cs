using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Static state shared by all button screens.
/// </summary>
public class ButtonControllBase
{
	public static Dictionary<string, string> TextMessages = new Dictionary<string, string>();

	public static List<SendingType> WaiteAnswerButtons = new List<SendingType>();
	protected static int _waiteConnectionCounter =0;

		public static bool CheckToStart=false;
        /// <summary>
        /// Choices for the timer setting, in ascending order.
        /// </summary>
        public static readonly List<int> Timers = new List<int> { 5, 10, 15, 20, 25, 30, 45, 60, 90 };
}
