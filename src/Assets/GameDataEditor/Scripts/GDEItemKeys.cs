/*
 * Holds a fixed set of string keys as public static fields, each valued with the four-digit number
 * in its own name. Code can then refer to a key by field name instead of writing the literal. The
 * class has no methods and no state beyond these fields, which are set when the type is
 * initialized and read directly by their users. The keys fall into five numbered runs, each
 * starting at 01 within its hundred.
 */
namespace GameDataEditor{
	/// <summary>
	/// The fields are static strings rather than constants, so they can't serve as switch case
	/// labels or attribute arguments. Any code can also reassign them, which changes the key every
	/// later reader sees.
	/// </summary>
	public class GDEItemKeys	{
		/// <summary>
		/// First run, 1001 to 1013: thirteen keys.
		/// </summary>
		public static string Piece_1001 = "1001";
		public static string Piece_1002 = "1002";
		public static string Piece_1003 = "1003";
		public static string Piece_1004 = "1004";
		public static string Piece_1005 = "1005";
		public static string Piece_1006 = "1006";
		public static string Piece_1007 = "1007";
		public static string Piece_1008 = "1008";
		public static string Piece_1009 = "1009";
		public static string Piece_1010 = "1010";
		public static string Piece_1011 = "1011";
		public static string Piece_1012 = "1012";
		public static string Piece_1013 = "1013";

		/// <summary>
		/// Second run, 1101 to 1120: twenty keys, again numbered from 01 within the hundred.
		/// </summary>
		public static string Piece_1101 = "1101";
		public static string Piece_1102 = "1102";
		public static string Piece_1103 = "1103";
		public static string Piece_1104 = "1104";
		public static string Piece_1105 = "1105";
		public static string Piece_1106 = "1106";
		public static string Piece_1107 = "1107";
		public static string Piece_1108 = "1108";
		public static string Piece_1109 = "1109";
		public static string Piece_1110 = "1110";
		public static string Piece_1111 = "1111";
		public static string Piece_1112 = "1112";
		public static string Piece_1113 = "1113";
		public static string Piece_1114 = "1114";
		public static string Piece_1115 = "1115";
		public static string Piece_1116 = "1116";
		public static string Piece_1117 = "1117";
		public static string Piece_1118 = "1118";
		public static string Piece_1119 = "1119";
		public static string Piece_1120 = "1120";

		/// <summary>
		/// Third run, 1201 to 1220: twenty keys, the same length as the run above.
		/// </summary>
		public static string Piece_1201 = "1201";
		public static string Piece_1202 = "1202";
		public static string Piece_1203 = "1203";
		public static string Piece_1204 = "1204";
		public static string Piece_1205 = "1205";
		public static string Piece_1206 = "1206";
		public static string Piece_1207 = "1207";
		public static string Piece_1208 = "1208";
		public static string Piece_1209 = "1209";
		public static string Piece_1210 = "1210";
		public static string Piece_1211 = "1211";
		public static string Piece_1212 = "1212";
		public static string Piece_1213 = "1213";
		public static string Piece_1214 = "1214";
		public static string Piece_1215 = "1215";
		public static string Piece_1216 = "1216";
		public static string Piece_1217 = "1217";
		public static string Piece_1218 = "1218";
		public static string Piece_1219 = "1219";
		public static string Piece_1220 = "1220";

		/// <summary>
		/// Fourth run, 1801 to 1814: fourteen keys. No field exists between 1220 and 1801.
		/// </summary>
		public static string Piece_1801 = "1801";
		public static string Piece_1802 = "1802";
		public static string Piece_1803 = "1803";
		public static string Piece_1804 = "1804";
		public static string Piece_1805 = "1805";
		public static string Piece_1806 = "1806";
		public static string Piece_1807 = "1807";
		public static string Piece_1808 = "1808";
		public static string Piece_1809 = "1809";
		public static string Piece_1810 = "1810";
		public static string Piece_1811 = "1811";
		public static string Piece_1812 = "1812";
		public static string Piece_1813 = "1813";
		public static string Piece_1814 = "1814";

		/// <summary>
		/// Fifth run, 1901 to 1912: twelve keys. Each new key needs its own field, with its name
		/// and value kept matching.
		/// </summary>
		public static string Piece_1901 = "1901";
		public static string Piece_1902 = "1902";
		public static string Piece_1903 = "1903";
		public static string Piece_1904 = "1904";
		public static string Piece_1905 = "1905";
		public static string Piece_1906 = "1906";
		public static string Piece_1907 = "1907";
		public static string Piece_1908 = "1908";
		public static string Piece_1909 = "1909";
		public static string Piece_1910 = "1910";
		public static string Piece_1911 = "1911";
		/// <summary>
		/// Last key, bringing the total to 79 fields across the five runs.
		/// </summary>
		public static string Piece_1912 = "1912";
	}
}
