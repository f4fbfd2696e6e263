/*
 * Holds a table of text entries that are decoded on demand from one shared UTF-8 byte buffer and
 * kept in a shared string array. Entries 0 through 352 each have an accessor that returns the
 * cached string. On first use, the accessor instead passes its slot index, byte offset and byte
 * length to LoadString, which decodes those bytes, stores the result and returns it. Entries 353
 * through 522 have accessors that only read their slot and never decode anything, so they return
 * whatever other code has stored there, or null. Both static fields must be assigned before any
 * accessor runs, and nothing in this class assigns either array itself.
 */
using System.Runtime.InteropServices;

#nullable disable
#pragma warning disable 0219, 0414

namespace Resources;

/// <summary>
/// The class declares only static fields and static methods, so every member is reached through the
/// type name and there is no instance field for this attribute's layout setting to arrange.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
internal class LookupData
{
  /// <summary>
  /// Packed UTF-8 bytes of entries 0 through 352, laid end to end with no separators. Each entry's
  /// offset is the previous entry's offset plus the previous length, so entry 0 covers bytes 0 to
  /// 339 and entry 1 starts at 340. The last range ends at byte 9617 (9613 plus 4), so decoding
  /// every entry needs a buffer of at least 9617 bytes, and bytes past that are never read here.
  /// The buffer must be assigned elsewhere before the first decode.
  /// </summary>
  internal static byte[] Utf8Data;
  /// <summary>
  /// Slot i holds the decoded text of entry i, and null means not yet decoded. Every accessor tests
  /// its slot with ?? and calls LoadString only when the slot is null. The array must be assigned
  /// elsewhere before the first accessor runs. It needs at least 523 slots, because the highest
  /// index used is 522. A null array throws NullReferenceException, and a shorter one throws
  /// IndexOutOfRangeException. Slots must start out null, as they do in a freshly allocated array.
  /// A string placed in a slot ahead of time is returned as it is, and the bytes for that entry are
  /// never read. Two threads asking for the same entry for the first time can both decode it and
  /// both write the slot. The strings they produce are equal, but the two callers may receive
  /// different string objects.
  /// </summary>
  internal static string[] CachedStrings;

  /// <summary>
  /// Decodes one entry and caches it. The accessor supplies both the slot index and the byte range,
  /// and the three arguments are never checked against each other, so the pairing written in each
  /// accessor is all that ties slot i to its own bytes. On a single thread it runs at most once per
  /// slot, because once it stores a non-null string the accessor's ?? test stops calling it.
  /// </summary>
  private static string LoadString(int index, int offset, int length)
  {
    // The length counts bytes, not characters, so the string can be shorter than length when the
    // entry holds multi-byte sequences. A null buffer, or a range that runs past its end, throws
    // from GetString before the slot is written, which leaves the slot null so the next call tries
    // again. Byte sequences that are not valid UTF-8 come back as U+FFFD replacement characters
    // rather than an exception, which is the default behaviour of Encoding.UTF8.
    string text = System.Text.Encoding.UTF8.GetString(LookupData.Utf8Data, offset, length);
    // Writing the slot before returning is what makes later calls cheap; without it every call
    // would decode the bytes again. GetString does not return null, so the stored value always
    // stops later ?? tests, including the empty string produced by a zero-length entry.
    LookupData.CachedStrings[index] = text;
    // Returning the very object just stored means a single-threaded caller gets the same string
    // instance on the first call and on every later call.
    return text;
  }

  /// <summary>
  /// Entry 0 covers bytes 0 through 339. The first call decodes those 340 bytes, and later calls
  /// return slot 0 without touching Utf8Data.
  /// </summary>
  public static string CachedString0() => LookupData.CachedStrings[0] ?? LookupData.LoadString(0, 0, 340);

  /// <summary>
  /// Entry 1 starts where entry 0 ends: 0 plus 340 gives offset 340. Its 575 bytes end at 915,
  /// which is the offset of entry 2.
  /// </summary>
  public static string CachedString1() => LookupData.CachedStrings[1] ?? LookupData.LoadString(1, 340, 575);

  /// <summary>
  /// Chaining check: 915 plus 74 is 989, which is entry 3's offset. Changing any length means
  /// shifting every later offset by the same amount, or the ranges will overlap or leave gaps.
  /// </summary>
  public static string CachedString2() => LookupData.CachedStrings[2] ?? LookupData.LoadString(2, 915, 74);

  public static string CachedString3() => LookupData.CachedStrings[3] ?? LookupData.LoadString(3, 989, 104);

  public static string CachedString4() => LookupData.CachedStrings[4] ?? LookupData.LoadString(4, 1093, 75);

  public static string CachedString5() => LookupData.CachedStrings[5] ?? LookupData.LoadString(5, 1168, 43);

  /// <summary>
  /// Entry 6 is 9 bytes starting at 1211, and 1211 plus 9 gives 1220, the start of entry 7.
  /// </summary>
  public static string CachedString6() => LookupData.CachedStrings[6] ?? LookupData.LoadString(6, 1211, 9);

  public static string CachedString7() => LookupData.CachedStrings[7] ?? LookupData.LoadString(7, 1220, 40);

  public static string CachedString8() => LookupData.CachedStrings[8] ?? LookupData.LoadString(8, 1260, 19);

  public static string CachedString9() => LookupData.CachedStrings[9] ?? LookupData.LoadString(9, 1279, 14);

  public static string CachedString10() => LookupData.CachedStrings[10] ?? LookupData.LoadString(10, 1293, 16);

  /// <summary>
  /// Entry 11 holds 7 bytes from 1309, so entry 12 begins at 1316.
  /// </summary>
  public static string CachedString11() => LookupData.CachedStrings[11] ?? LookupData.LoadString(11, 1309, 7);

  public static string CachedString12() => LookupData.CachedStrings[12] ?? LookupData.LoadString(12, 1316, 8);

  public static string CachedString13() => LookupData.CachedStrings[13] ?? LookupData.LoadString(13, 1324, 8);

  public static string CachedString14() => LookupData.CachedStrings[14] ?? LookupData.LoadString(14, 1332, 10);

  public static string CachedString15() => LookupData.CachedStrings[15] ?? LookupData.LoadString(15, 1342, 10);

  public static string CachedString16() => LookupData.CachedStrings[16] ?? LookupData.LoadString(16, 1352, 7);

  public static string CachedString17() => LookupData.CachedStrings[17] ?? LookupData.LoadString(17, 1359, 39);

  public static string CachedString18() => LookupData.CachedStrings[18] ?? LookupData.LoadString(18, 1398, 8);

  /// <summary>
  /// Entry 19 is only 2 bytes long. It decodes to one character if those bytes form a single
  /// two-byte UTF-8 sequence, or to two characters if both bytes are below 0x80.
  /// </summary>
  public static string CachedString19() => LookupData.CachedStrings[19] ?? LookupData.LoadString(19, 1406, 2);

  public static string CachedString20() => LookupData.CachedStrings[20] ?? LookupData.LoadString(20, 1408, 2);

  /// <summary>
  /// Entry 21 spans 1410 to 1437, and 1410 plus 28 is 1438, where entry 22 starts.
  /// </summary>
  public static string CachedString21() => LookupData.CachedStrings[21] ?? LookupData.LoadString(21, 1410, 28);

  public static string CachedString22() => LookupData.CachedStrings[22] ?? LookupData.LoadString(22, 1438, 25);

  public static string CachedString23() => LookupData.CachedStrings[23] ?? LookupData.LoadString(23, 1463, 19);

  public static string CachedString24() => LookupData.CachedStrings[24] ?? LookupData.LoadString(24, 1482, 13);

  public static string CachedString25() => LookupData.CachedStrings[25] ?? LookupData.LoadString(25, 1495, 6);

  public static string CachedString26() => LookupData.CachedStrings[26] ?? LookupData.LoadString(26, 1501, 7);

  public static string CachedString27() => LookupData.CachedStrings[27] ?? LookupData.LoadString(27, 1508, 3);

  public static string CachedString28() => LookupData.CachedStrings[28] ?? LookupData.LoadString(28, 1511, 4);

  public static string CachedString29() => LookupData.CachedStrings[29] ?? LookupData.LoadString(29, 1515, 4);

  public static string CachedString30() => LookupData.CachedStrings[30] ?? LookupData.LoadString(30, 1519, 14);

  /// <summary>
  /// Entry 31 takes 18 bytes from 1533, so entry 32 starts at 1551.
  /// </summary>
  public static string CachedString31() => LookupData.CachedStrings[31] ?? LookupData.LoadString(31, 1533, 18);

  public static string CachedString32() => LookupData.CachedStrings[32] ?? LookupData.LoadString(32, 1551, 15);

  public static string CachedString33() => LookupData.CachedStrings[33] ?? LookupData.LoadString(33, 1566, 13);

  public static string CachedString34() => LookupData.CachedStrings[34] ?? LookupData.LoadString(34, 1579, 4);

  public static string CachedString35() => LookupData.CachedStrings[35] ?? LookupData.LoadString(35, 1583, 12);

  public static string CachedString36() => LookupData.CachedStrings[36] ?? LookupData.LoadString(36, 1595, 63);

  /// <summary>
  /// Entry 37 has length 0, so GetString returns an empty string. Because that string is not null,
  /// it is cached and the ?? test succeeds on later calls. Its offset, 1658, is the same as entry
  /// 38's, since an empty range uses up no bytes.
  /// </summary>
  public static string CachedString37() => LookupData.CachedStrings[37] ?? LookupData.LoadString(37, 1658, 0);

  /// <summary>
  /// Entry 38 begins at 1658, unchanged by the empty entry 37. Its 31 bytes end at 1689, the offset
  /// of entry 39.
  /// </summary>
  public static string CachedString38() => LookupData.CachedStrings[38] ?? LookupData.LoadString(38, 1658, 31);

  public static string CachedString39() => LookupData.CachedStrings[39] ?? LookupData.LoadString(39, 1689, 28);

  public static string CachedString40() => LookupData.CachedStrings[40] ?? LookupData.LoadString(40, 1717, 25);

  public static string CachedString41() => LookupData.CachedStrings[41] ?? LookupData.LoadString(41, 1742, 2);

  public static string CachedString42() => LookupData.CachedStrings[42] ?? LookupData.LoadString(42, 1744, 15);

  public static string CachedString43() => LookupData.CachedStrings[43] ?? LookupData.LoadString(43, 1759, 42);

  public static string CachedString44() => LookupData.CachedStrings[44] ?? LookupData.LoadString(44, 1801, 24);

  public static string CachedString45() => LookupData.CachedStrings[45] ?? LookupData.LoadString(45, 1825, 19);

  public static string CachedString46() => LookupData.CachedStrings[46] ?? LookupData.LoadString(46, 1844, 3);

  public static string CachedString47() => LookupData.CachedStrings[47] ?? LookupData.LoadString(47, 1847, 6);

  public static string CachedString48() => LookupData.CachedStrings[48] ?? LookupData.LoadString(48, 1853, 2);

  public static string CachedString49() => LookupData.CachedStrings[49] ?? LookupData.LoadString(49, 1855, 4);

  /// <summary>
  /// Entry 50 is a single byte at 1859. A byte below 0x80 decodes to one character, while any other
  /// lone byte is incomplete UTF-8 and yields the replacement character.
  /// </summary>
  public static string CachedString50() => LookupData.CachedStrings[50] ?? LookupData.LoadString(50, 1859, 1);

  public static string CachedString51() => LookupData.CachedStrings[51] ?? LookupData.LoadString(51, 1860, 7);

  public static string CachedString52() => LookupData.CachedStrings[52] ?? LookupData.LoadString(52, 1867, 4);

  public static string CachedString53() => LookupData.CachedStrings[53] ?? LookupData.LoadString(53, 1871, 49);

  public static string CachedString54() => LookupData.CachedStrings[54] ?? LookupData.LoadString(54, 1920, 10);

  public static string CachedString55() => LookupData.CachedStrings[55] ?? LookupData.LoadString(55, 1930, 7);

  public static string CachedString56() => LookupData.CachedStrings[56] ?? LookupData.LoadString(56, 1937, 17);

  public static string CachedString57() => LookupData.CachedStrings[57] ?? LookupData.LoadString(57, 1954, 16);

  public static string CachedString58() => LookupData.CachedStrings[58] ?? LookupData.LoadString(58, 1970, 10);

  public static string CachedString59() => LookupData.CachedStrings[59] ?? LookupData.LoadString(59, 1980, 11);

  public static string CachedString60() => LookupData.CachedStrings[60] ?? LookupData.LoadString(60, 1991, 17);

  public static string CachedString61() => LookupData.CachedStrings[61] ?? LookupData.LoadString(61, 2008, 21);

  public static string CachedString62() => LookupData.CachedStrings[62] ?? LookupData.LoadString(62, 2029, 16);

  public static string CachedString63() => LookupData.CachedStrings[63] ?? LookupData.LoadString(63, 2045, 10);

  /// <summary>
  /// Entry 64 is 13 bytes from 2055, ending at 2068 where entry 65 starts.
  /// </summary>
  public static string CachedString64() => LookupData.CachedStrings[64] ?? LookupData.LoadString(64, 2055, 13);

  public static string CachedString65() => LookupData.CachedStrings[65] ?? LookupData.LoadString(65, 2068, 14);

  public static string CachedString66() => LookupData.CachedStrings[66] ?? LookupData.LoadString(66, 2082, 28);

  public static string CachedString67() => LookupData.CachedStrings[67] ?? LookupData.LoadString(67, 2110, 37);

  public static string CachedString68() => LookupData.CachedStrings[68] ?? LookupData.LoadString(68, 2147, 27);

  /// <summary>
  /// Entries 69 and 70 are one byte each, at 2174 and 2175, so entry 71 starts at 2176.
  /// </summary>
  public static string CachedString69() => LookupData.CachedStrings[69] ?? LookupData.LoadString(69, 2174, 1);

  public static string CachedString70() => LookupData.CachedStrings[70] ?? LookupData.LoadString(70, 2175, 1);

  public static string CachedString71() => LookupData.CachedStrings[71] ?? LookupData.LoadString(71, 2176, 7);

  public static string CachedString72() => LookupData.CachedStrings[72] ?? LookupData.LoadString(72, 2183, 2);

  public static string CachedString73() => LookupData.CachedStrings[73] ?? LookupData.LoadString(73, 2185, 8);

  public static string CachedString74() => LookupData.CachedStrings[74] ?? LookupData.LoadString(74, 2193, 2);

  public static string CachedString75() => LookupData.CachedStrings[75] ?? LookupData.LoadString(75, 2195, 2);

  public static string CachedString76() => LookupData.CachedStrings[76] ?? LookupData.LoadString(76, 2197, 8);

  public static string CachedString77() => LookupData.CachedStrings[77] ?? LookupData.LoadString(77, 2205, 1);

  public static string CachedString78() => LookupData.CachedStrings[78] ?? LookupData.LoadString(78, 2206, 4);

  public static string CachedString79() => LookupData.CachedStrings[79] ?? LookupData.LoadString(79, 2210, 4);

  public static string CachedString80() => LookupData.CachedStrings[80] ?? LookupData.LoadString(80, 2214, 7);

  public static string CachedString81() => LookupData.CachedStrings[81] ?? LookupData.LoadString(81, 2221, 3);

  public static string CachedString82() => LookupData.CachedStrings[82] ?? LookupData.LoadString(82, 2224, 3);

  public static string CachedString83() => LookupData.CachedStrings[83] ?? LookupData.LoadString(83, 2227, 4);

  /// <summary>
  /// Entry 84 is one byte at 2231, so entry 85 starts at 2232.
  /// </summary>
  public static string CachedString84() => LookupData.CachedStrings[84] ?? LookupData.LoadString(84, 2231, 1);

  public static string CachedString85() => LookupData.CachedStrings[85] ?? LookupData.LoadString(85, 2232, 5);

  public static string CachedString86() => LookupData.CachedStrings[86] ?? LookupData.LoadString(86, 2237, 8);

  public static string CachedString87() => LookupData.CachedStrings[87] ?? LookupData.LoadString(87, 2245, 6);

  public static string CachedString88() => LookupData.CachedStrings[88] ?? LookupData.LoadString(88, 2251, 10);

  public static string CachedString89() => LookupData.CachedStrings[89] ?? LookupData.LoadString(89, 2261, 6);

  /// <summary>
  /// Entries 90 through 96 all have length 6, so their offsets rise by exactly 6: 2267, 2273, 2279
  /// and so on up to 2303. Then 2303 plus 6 gives 2309 for entry 97.
  /// </summary>
  public static string CachedString90() => LookupData.CachedStrings[90] ?? LookupData.LoadString(90, 2267, 6);

  public static string CachedString91() => LookupData.CachedStrings[91] ?? LookupData.LoadString(91, 2273, 6);

  public static string CachedString92() => LookupData.CachedStrings[92] ?? LookupData.LoadString(92, 2279, 6);

  public static string CachedString93() => LookupData.CachedStrings[93] ?? LookupData.LoadString(93, 2285, 6);

  public static string CachedString94() => LookupData.CachedStrings[94] ?? LookupData.LoadString(94, 2291, 6);

  public static string CachedString95() => LookupData.CachedStrings[95] ?? LookupData.LoadString(95, 2297, 6);

  public static string CachedString96() => LookupData.CachedStrings[96] ?? LookupData.LoadString(96, 2303, 6);

  /// <summary>
  /// Entry 97 is 14 bytes from 2309, ending at 2323 where entry 98 begins.
  /// </summary>
  public static string CachedString97() => LookupData.CachedStrings[97] ?? LookupData.LoadString(97, 2309, 14);

  public static string CachedString98() => LookupData.CachedStrings[98] ?? LookupData.LoadString(98, 2323, 12);

  public static string CachedString99() => LookupData.CachedStrings[99] ?? LookupData.LoadString(99, 2335, 25);

  public static string CachedString100() => LookupData.CachedStrings[100] ?? LookupData.LoadString(100, 2360, 20);

  public static string CachedString101() => LookupData.CachedStrings[101] ?? LookupData.LoadString(101, 2380, 16);

  public static string CachedString102() => LookupData.CachedStrings[102] ?? LookupData.LoadString(102, 2396, 13);

  public static string CachedString103() => LookupData.CachedStrings[103] ?? LookupData.LoadString(103, 2409, 7);

  public static string CachedString104() => LookupData.CachedStrings[104] ?? LookupData.LoadString(104, 2416, 11);

  public static string CachedString105() => LookupData.CachedStrings[105] ?? LookupData.LoadString(105, 2427, 17);

  public static string CachedString106() => LookupData.CachedStrings[106] ?? LookupData.LoadString(106, 2444, 38);

  /// <summary>
  /// Entry 107 is 71 bytes from 2482, ending at 2553 where entry 108 begins.
  /// </summary>
  public static string CachedString107() => LookupData.CachedStrings[107] ?? LookupData.LoadString(107, 2482, 71);

  public static string CachedString108() => LookupData.CachedStrings[108] ?? LookupData.LoadString(108, 2553, 18);

  public static string CachedString109() => LookupData.CachedStrings[109] ?? LookupData.LoadString(109, 2571, 3);

  public static string CachedString110() => LookupData.CachedStrings[110] ?? LookupData.LoadString(110, 2574, 13);

  public static string CachedString111() => LookupData.CachedStrings[111] ?? LookupData.LoadString(111, 2587, 2);

  public static string CachedString112() => LookupData.CachedStrings[112] ?? LookupData.LoadString(112, 2589, 2);

  public static string CachedString113() => LookupData.CachedStrings[113] ?? LookupData.LoadString(113, 2591, 15);

  public static string CachedString114() => LookupData.CachedStrings[114] ?? LookupData.LoadString(114, 2606, 18);

  public static string CachedString115() => LookupData.CachedStrings[115] ?? LookupData.LoadString(115, 2624, 31);

  public static string CachedString116() => LookupData.CachedStrings[116] ?? LookupData.LoadString(116, 2655, 11);

  public static string CachedString117() => LookupData.CachedStrings[117] ?? LookupData.LoadString(117, 2666, 15);

  public static string CachedString118() => LookupData.CachedStrings[118] ?? LookupData.LoadString(118, 2681, 3);

  public static string CachedString119() => LookupData.CachedStrings[119] ?? LookupData.LoadString(119, 2684, 24);

  public static string CachedString120() => LookupData.CachedStrings[120] ?? LookupData.LoadString(120, 2708, 22);

  public static string CachedString121() => LookupData.CachedStrings[121] ?? LookupData.LoadString(121, 2730, 27);

  public static string CachedString122() => LookupData.CachedStrings[122] ?? LookupData.LoadString(122, 2757, 24);

  public static string CachedString123() => LookupData.CachedStrings[123] ?? LookupData.LoadString(123, 2781, 23);

  public static string CachedString124() => LookupData.CachedStrings[124] ?? LookupData.LoadString(124, 2804, 11);

  public static string CachedString125() => LookupData.CachedStrings[125] ?? LookupData.LoadString(125, 2815, 7);

  /// <summary>
  /// Entry 126 is one byte at 2822, so entry 127 starts at 2823.
  /// </summary>
  public static string CachedString126() => LookupData.CachedStrings[126] ?? LookupData.LoadString(126, 2822, 1);

  public static string CachedString127() => LookupData.CachedStrings[127] ?? LookupData.LoadString(127, 2823, 7);

  public static string CachedString128() => LookupData.CachedStrings[128] ?? LookupData.LoadString(128, 2830, 7);

  public static string CachedString129() => LookupData.CachedStrings[129] ?? LookupData.LoadString(129, 2837, 5);

  public static string CachedString130() => LookupData.CachedStrings[130] ?? LookupData.LoadString(130, 2842, 21);

  public static string CachedString131() => LookupData.CachedStrings[131] ?? LookupData.LoadString(131, 2863, 11);

  public static string CachedString132() => LookupData.CachedStrings[132] ?? LookupData.LoadString(132, 2874, 14);

  public static string CachedString133() => LookupData.CachedStrings[133] ?? LookupData.LoadString(133, 2888, 12);

  public static string CachedString134() => LookupData.CachedStrings[134] ?? LookupData.LoadString(134, 2900, 8);

  public static string CachedString135() => LookupData.CachedStrings[135] ?? LookupData.LoadString(135, 2908, 12);

  public static string CachedString136() => LookupData.CachedStrings[136] ?? LookupData.LoadString(136, 2920, 10);

  public static string CachedString137() => LookupData.CachedStrings[137] ?? LookupData.LoadString(137, 2930, 18);

  public static string CachedString138() => LookupData.CachedStrings[138] ?? LookupData.LoadString(138, 2948, 11);

  public static string CachedString139() => LookupData.CachedStrings[139] ?? LookupData.LoadString(139, 2959, 7);

  public static string CachedString140() => LookupData.CachedStrings[140] ?? LookupData.LoadString(140, 2966, 22);

  public static string CachedString141() => LookupData.CachedStrings[141] ?? LookupData.LoadString(141, 2988, 17);

  public static string CachedString142() => LookupData.CachedStrings[142] ?? LookupData.LoadString(142, 3005, 22);

  public static string CachedString143() => LookupData.CachedStrings[143] ?? LookupData.LoadString(143, 3027, 6);

  public static string CachedString144() => LookupData.CachedStrings[144] ?? LookupData.LoadString(144, 3033, 4);

  public static string CachedString145() => LookupData.CachedStrings[145] ?? LookupData.LoadString(145, 3037, 40);

  public static string CachedString146() => LookupData.CachedStrings[146] ?? LookupData.LoadString(146, 3077, 32);

  public static string CachedString147() => LookupData.CachedStrings[147] ?? LookupData.LoadString(147, 3109, 27);

  public static string CachedString148() => LookupData.CachedStrings[148] ?? LookupData.LoadString(148, 3136, 20);

  /// <summary>
  /// Entry 149 runs 30 bytes from 3156 to 3186, the offset of entry 150.
  /// </summary>
  public static string CachedString149() => LookupData.CachedStrings[149] ?? LookupData.LoadString(149, 3156, 30);

  public static string CachedString150() => LookupData.CachedStrings[150] ?? LookupData.LoadString(150, 3186, 19);

  public static string CachedString151() => LookupData.CachedStrings[151] ?? LookupData.LoadString(151, 3205, 37);

  public static string CachedString152() => LookupData.CachedStrings[152] ?? LookupData.LoadString(152, 3242, 14);

  public static string CachedString153() => LookupData.CachedStrings[153] ?? LookupData.LoadString(153, 3256, 24);

  public static string CachedString154() => LookupData.CachedStrings[154] ?? LookupData.LoadString(154, 3280, 13);

  public static string CachedString155() => LookupData.CachedStrings[155] ?? LookupData.LoadString(155, 3293, 9);

  public static string CachedString156() => LookupData.CachedStrings[156] ?? LookupData.LoadString(156, 3302, 46);

  public static string CachedString157() => LookupData.CachedStrings[157] ?? LookupData.LoadString(157, 3348, 63);

  public static string CachedString158() => LookupData.CachedStrings[158] ?? LookupData.LoadString(158, 3411, 16);

  public static string CachedString159() => LookupData.CachedStrings[159] ?? LookupData.LoadString(159, 3427, 25);

  public static string CachedString160() => LookupData.CachedStrings[160] ?? LookupData.LoadString(160, 3452, 66);

  public static string CachedString161() => LookupData.CachedStrings[161] ?? LookupData.LoadString(161, 3518, 69);

  public static string CachedString162() => LookupData.CachedStrings[162] ?? LookupData.LoadString(162, 3587, 39);

  public static string CachedString163() => LookupData.CachedStrings[163] ?? LookupData.LoadString(163, 3626, 63);

  public static string CachedString164() => LookupData.CachedStrings[164] ?? LookupData.LoadString(164, 3689, 42);

  public static string CachedString165() => LookupData.CachedStrings[165] ?? LookupData.LoadString(165, 3731, 55);

  /// <summary>
  /// Entry 166 is 2 bytes at 3786, so entry 167 starts at 3788.
  /// </summary>
  public static string CachedString166() => LookupData.CachedStrings[166] ?? LookupData.LoadString(166, 3786, 2);

  public static string CachedString167() => LookupData.CachedStrings[167] ?? LookupData.LoadString(167, 3788, 23);

  public static string CachedString168() => LookupData.CachedStrings[168] ?? LookupData.LoadString(168, 3811, 12);

  public static string CachedString169() => LookupData.CachedStrings[169] ?? LookupData.LoadString(169, 3823, 50);

  public static string CachedString170() => LookupData.CachedStrings[170] ?? LookupData.LoadString(170, 3873, 5);

  public static string CachedString171() => LookupData.CachedStrings[171] ?? LookupData.LoadString(171, 3878, 12);

  public static string CachedString172() => LookupData.CachedStrings[172] ?? LookupData.LoadString(172, 3890, 15);

  public static string CachedString173() => LookupData.CachedStrings[173] ?? LookupData.LoadString(173, 3905, 18);

  public static string CachedString174() => LookupData.CachedStrings[174] ?? LookupData.LoadString(174, 3923, 23);

  public static string CachedString175() => LookupData.CachedStrings[175] ?? LookupData.LoadString(175, 3946, 23);

  public static string CachedString176() => LookupData.CachedStrings[176] ?? LookupData.LoadString(176, 3969, 21);

  public static string CachedString177() => LookupData.CachedStrings[177] ?? LookupData.LoadString(177, 3990, 1);

  public static string CachedString178() => LookupData.CachedStrings[178] ?? LookupData.LoadString(178, 3991, 41);

  public static string CachedString179() => LookupData.CachedStrings[179] ?? LookupData.LoadString(179, 4032, 21);

  public static string CachedString180() => LookupData.CachedStrings[180] ?? LookupData.LoadString(180, 4053, 13);

  public static string CachedString181() => LookupData.CachedStrings[181] ?? LookupData.LoadString(181, 4066, 13);

  public static string CachedString182() => LookupData.CachedStrings[182] ?? LookupData.LoadString(182, 4079, 15);

  /// <summary>
  /// Entry 183 runs 95 bytes from 4094 to 4189, the offset of entry 184.
  /// </summary>
  public static string CachedString183() => LookupData.CachedStrings[183] ?? LookupData.LoadString(183, 4094, 95);

  public static string CachedString184() => LookupData.CachedStrings[184] ?? LookupData.LoadString(184, 4189, 19);

  public static string CachedString185() => LookupData.CachedStrings[185] ?? LookupData.LoadString(185, 4208, 34);

  public static string CachedString186() => LookupData.CachedStrings[186] ?? LookupData.LoadString(186, 4242, 2);

  public static string CachedString187() => LookupData.CachedStrings[187] ?? LookupData.LoadString(187, 4244, 7);

  public static string CachedString188() => LookupData.CachedStrings[188] ?? LookupData.LoadString(188, 4251, 2);

  public static string CachedString189() => LookupData.CachedStrings[189] ?? LookupData.LoadString(189, 4253, 7);

  public static string CachedString190() => LookupData.CachedStrings[190] ?? LookupData.LoadString(190, 4260, 7);

  public static string CachedString191() => LookupData.CachedStrings[191] ?? LookupData.LoadString(191, 4267, 8);

  public static string CachedString192() => LookupData.CachedStrings[192] ?? LookupData.LoadString(192, 4275, 9);

  public static string CachedString193() => LookupData.CachedStrings[193] ?? LookupData.LoadString(193, 4284, 10);

  public static string CachedString194() => LookupData.CachedStrings[194] ?? LookupData.LoadString(194, 4294, 28);

  public static string CachedString195() => LookupData.CachedStrings[195] ?? LookupData.LoadString(195, 4322, 40);

  public static string CachedString196() => LookupData.CachedStrings[196] ?? LookupData.LoadString(196, 4362, 33);

  public static string CachedString197() => LookupData.CachedStrings[197] ?? LookupData.LoadString(197, 4395, 46);

  public static string CachedString198() => LookupData.CachedStrings[198] ?? LookupData.LoadString(198, 4441, 28);

  public static string CachedString199() => LookupData.CachedStrings[199] ?? LookupData.LoadString(199, 4469, 16);

  public static string CachedString200() => LookupData.CachedStrings[200] ?? LookupData.LoadString(200, 4485, 14);

  public static string CachedString201() => LookupData.CachedStrings[201] ?? LookupData.LoadString(201, 4499, 4);

  public static string CachedString202() => LookupData.CachedStrings[202] ?? LookupData.LoadString(202, 4503, 1);

  public static string CachedString203() => LookupData.CachedStrings[203] ?? LookupData.LoadString(203, 4504, 14);

  public static string CachedString204() => LookupData.CachedStrings[204] ?? LookupData.LoadString(204, 4518, 5);

  public static string CachedString205() => LookupData.CachedStrings[205] ?? LookupData.LoadString(205, 4523, 4);

  public static string CachedString206() => LookupData.CachedStrings[206] ?? LookupData.LoadString(206, 4527, 6);

  public static string CachedString207() => LookupData.CachedStrings[207] ?? LookupData.LoadString(207, 4533, 46);

  public static string CachedString208() => LookupData.CachedStrings[208] ?? LookupData.LoadString(208, 4579, 35);

  public static string CachedString209() => LookupData.CachedStrings[209] ?? LookupData.LoadString(209, 4614, 40);

  public static string CachedString210() => LookupData.CachedStrings[210] ?? LookupData.LoadString(210, 4654, 29);

  public static string CachedString211() => LookupData.CachedStrings[211] ?? LookupData.LoadString(211, 4683, 19);

  public static string CachedString212() => LookupData.CachedStrings[212] ?? LookupData.LoadString(212, 4702, 18);

  public static string CachedString213() => LookupData.CachedStrings[213] ?? LookupData.LoadString(213, 4720, 3);

  public static string CachedString214() => LookupData.CachedStrings[214] ?? LookupData.LoadString(214, 4723, 5);

  public static string CachedString215() => LookupData.CachedStrings[215] ?? LookupData.LoadString(215, 4728, 9);

  public static string CachedString216() => LookupData.CachedStrings[216] ?? LookupData.LoadString(216, 4737, 19);

  public static string CachedString217() => LookupData.CachedStrings[217] ?? LookupData.LoadString(217, 4756, 25);

  public static string CachedString218() => LookupData.CachedStrings[218] ?? LookupData.LoadString(218, 4781, 28);

  public static string CachedString219() => LookupData.CachedStrings[219] ?? LookupData.LoadString(219, 4809, 41);

  /// <summary>
  /// Entry 220 takes 110 bytes, from 4850 to 4960. The first call copies them out once, and after
  /// that each call costs only the array read and the null test.
  /// </summary>
  public static string CachedString220() => LookupData.CachedStrings[220] ?? LookupData.LoadString(220, 4850, 110);

  public static string CachedString221() => LookupData.CachedStrings[221] ?? LookupData.LoadString(221, 4960, 16);

  public static string CachedString222() => LookupData.CachedStrings[222] ?? LookupData.LoadString(222, 4976, 29);

  public static string CachedString223() => LookupData.CachedStrings[223] ?? LookupData.LoadString(223, 5005, 14);

  public static string CachedString224() => LookupData.CachedStrings[224] ?? LookupData.LoadString(224, 5019, 20);

  public static string CachedString225() => LookupData.CachedStrings[225] ?? LookupData.LoadString(225, 5039, 11);

  public static string CachedString226() => LookupData.CachedStrings[226] ?? LookupData.LoadString(226, 5050, 23);

  public static string CachedString227() => LookupData.CachedStrings[227] ?? LookupData.LoadString(227, 5073, 4);

  public static string CachedString228() => LookupData.CachedStrings[228] ?? LookupData.LoadString(228, 5077, 7);

  public static string CachedString229() => LookupData.CachedStrings[229] ?? LookupData.LoadString(229, 5084, 8);

  public static string CachedString230() => LookupData.CachedStrings[230] ?? LookupData.LoadString(230, 5092, 2);

  public static string CachedString231() => LookupData.CachedStrings[231] ?? LookupData.LoadString(231, 5094, 6);

  /// <summary>
  /// Entry 232 is a single byte at 5100, so entry 233 starts at 5101.
  /// </summary>
  public static string CachedString232() => LookupData.CachedStrings[232] ?? LookupData.LoadString(232, 5100, 1);

  public static string CachedString233() => LookupData.CachedStrings[233] ?? LookupData.LoadString(233, 5101, 6);

  public static string CachedString234() => LookupData.CachedStrings[234] ?? LookupData.LoadString(234, 5107, 58);

  public static string CachedString235() => LookupData.CachedStrings[235] ?? LookupData.LoadString(235, 5165, 43);

  public static string CachedString236() => LookupData.CachedStrings[236] ?? LookupData.LoadString(236, 5208, 5);

  public static string CachedString237() => LookupData.CachedStrings[237] ?? LookupData.LoadString(237, 5213, 4);

  public static string CachedString238() => LookupData.CachedStrings[238] ?? LookupData.LoadString(238, 5217, 7);

  public static string CachedString239() => LookupData.CachedStrings[239] ?? LookupData.LoadString(239, 5224, 1);

  public static string CachedString240() => LookupData.CachedStrings[240] ?? LookupData.LoadString(240, 5225, 9);

  public static string CachedString241() => LookupData.CachedStrings[241] ?? LookupData.LoadString(241, 5234, 7);

  public static string CachedString242() => LookupData.CachedStrings[242] ?? LookupData.LoadString(242, 5241, 15);

  public static string CachedString243() => LookupData.CachedStrings[243] ?? LookupData.LoadString(243, 5256, 34);

  public static string CachedString244() => LookupData.CachedStrings[244] ?? LookupData.LoadString(244, 5290, 23);

  public static string CachedString245() => LookupData.CachedStrings[245] ?? LookupData.LoadString(245, 5313, 9);

  public static string CachedString246() => LookupData.CachedStrings[246] ?? LookupData.LoadString(246, 5322, 17);

  public static string CachedString247() => LookupData.CachedStrings[247] ?? LookupData.LoadString(247, 5339, 12);

  public static string CachedString248() => LookupData.CachedStrings[248] ?? LookupData.LoadString(248, 5351, 22);

  public static string CachedString249() => LookupData.CachedStrings[249] ?? LookupData.LoadString(249, 5373, 16);

  public static string CachedString250() => LookupData.CachedStrings[250] ?? LookupData.LoadString(250, 5389, 20);

  public static string CachedString251() => LookupData.CachedStrings[251] ?? LookupData.LoadString(251, 5409, 12);

  public static string CachedString252() => LookupData.CachedStrings[252] ?? LookupData.LoadString(252, 5421, 16);

  public static string CachedString253() => LookupData.CachedStrings[253] ?? LookupData.LoadString(253, 5437, 4);

  public static string CachedString254() => LookupData.CachedStrings[254] ?? LookupData.LoadString(254, 5441, 7);

  public static string CachedString255() => LookupData.CachedStrings[255] ?? LookupData.LoadString(255, 5448, 3);

  public static string CachedString256() => LookupData.CachedStrings[256] ?? LookupData.LoadString(256, 5451, 5);

  public static string CachedString257() => LookupData.CachedStrings[257] ?? LookupData.LoadString(257, 5456, 3);

  public static string CachedString258() => LookupData.CachedStrings[258] ?? LookupData.LoadString(258, 5459, 7);

  /// <summary>
  /// Entry 259 is one byte at 5466, so entry 260 starts at 5467.
  /// </summary>
  public static string CachedString259() => LookupData.CachedStrings[259] ?? LookupData.LoadString(259, 5466, 1);

  public static string CachedString260() => LookupData.CachedStrings[260] ?? LookupData.LoadString(260, 5467, 3);

  public static string CachedString261() => LookupData.CachedStrings[261] ?? LookupData.LoadString(261, 5470, 3);

  public static string CachedString262() => LookupData.CachedStrings[262] ?? LookupData.LoadString(262, 5473, 3);

  public static string CachedString263() => LookupData.CachedStrings[263] ?? LookupData.LoadString(263, 5476, 9);

  public static string CachedString264() => LookupData.CachedStrings[264] ?? LookupData.LoadString(264, 5485, 10);

  public static string CachedString265() => LookupData.CachedStrings[265] ?? LookupData.LoadString(265, 5495, 11);

  public static string CachedString266() => LookupData.CachedStrings[266] ?? LookupData.LoadString(266, 5506, 7);

  public static string CachedString267() => LookupData.CachedStrings[267] ?? LookupData.LoadString(267, 5513, 7);

  public static string CachedString268() => LookupData.CachedStrings[268] ?? LookupData.LoadString(268, 5520, 6);

  public static string CachedString269() => LookupData.CachedStrings[269] ?? LookupData.LoadString(269, 5526, 6);

  public static string CachedString270() => LookupData.CachedStrings[270] ?? LookupData.LoadString(270, 5532, 7);

  public static string CachedString271() => LookupData.CachedStrings[271] ?? LookupData.LoadString(271, 5539, 9);

  /// <summary>
  /// Entry 272 is one byte at 5548, so entry 273 starts at 5549.
  /// </summary>
  public static string CachedString272() => LookupData.CachedStrings[272] ?? LookupData.LoadString(272, 5548, 1);

  public static string CachedString273() => LookupData.CachedStrings[273] ?? LookupData.LoadString(273, 5549, 4);

  public static string CachedString274() => LookupData.CachedStrings[274] ?? LookupData.LoadString(274, 5553, 17);

  public static string CachedString275() => LookupData.CachedStrings[275] ?? LookupData.LoadString(275, 5570, 7);

  public static string CachedString276() => LookupData.CachedStrings[276] ?? LookupData.LoadString(276, 5577, 9);

  public static string CachedString277() => LookupData.CachedStrings[277] ?? LookupData.LoadString(277, 5586, 14);

  public static string CachedString278() => LookupData.CachedStrings[278] ?? LookupData.LoadString(278, 5600, 47);

  public static string CachedString279() => LookupData.CachedStrings[279] ?? LookupData.LoadString(279, 5647, 44);

  public static string CachedString280() => LookupData.CachedStrings[280] ?? LookupData.LoadString(280, 5691, 29);

  /// <summary>
  /// Entries 281 and 283 are one byte each on either side of the 31-byte entry 282. The chain runs
  /// 5720 plus 1 is 5721, 5721 plus 31 is 5752, and 5752 plus 1 is 5753 for entry 284.
  /// </summary>
  public static string CachedString281() => LookupData.CachedStrings[281] ?? LookupData.LoadString(281, 5720, 1);

  public static string CachedString282() => LookupData.CachedStrings[282] ?? LookupData.LoadString(282, 5721, 31);

  public static string CachedString283() => LookupData.CachedStrings[283] ?? LookupData.LoadString(283, 5752, 1);

  public static string CachedString284() => LookupData.CachedStrings[284] ?? LookupData.LoadString(284, 5753, 11);

  public static string CachedString285() => LookupData.CachedStrings[285] ?? LookupData.LoadString(285, 5764, 4);

  public static string CachedString286() => LookupData.CachedStrings[286] ?? LookupData.LoadString(286, 5768, 6);

  public static string CachedString287() => LookupData.CachedStrings[287] ?? LookupData.LoadString(287, 5774, 10);

  public static string CachedString288() => LookupData.CachedStrings[288] ?? LookupData.LoadString(288, 5784, 11);

  public static string CachedString289() => LookupData.CachedStrings[289] ?? LookupData.LoadString(289, 5795, 10);

  public static string CachedString290() => LookupData.CachedStrings[290] ?? LookupData.LoadString(290, 5805, 10);

  public static string CachedString291() => LookupData.CachedStrings[291] ?? LookupData.LoadString(291, 5815, 9);

  public static string CachedString292() => LookupData.CachedStrings[292] ?? LookupData.LoadString(292, 5824, 16);

  public static string CachedString293() => LookupData.CachedStrings[293] ?? LookupData.LoadString(293, 5840, 9);

  public static string CachedString294() => LookupData.CachedStrings[294] ?? LookupData.LoadString(294, 5849, 13);

  public static string CachedString295() => LookupData.CachedStrings[295] ?? LookupData.LoadString(295, 5862, 11);

  public static string CachedString296() => LookupData.CachedStrings[296] ?? LookupData.LoadString(296, 5873, 23);

  public static string CachedString297() => LookupData.CachedStrings[297] ?? LookupData.LoadString(297, 5896, 13);

  public static string CachedString298() => LookupData.CachedStrings[298] ?? LookupData.LoadString(298, 5909, 16);

  public static string CachedString299() => LookupData.CachedStrings[299] ?? LookupData.LoadString(299, 5925, 24);

  public static string CachedString300() => LookupData.CachedStrings[300] ?? LookupData.LoadString(300, 5949, 38);

  public static string CachedString301() => LookupData.CachedStrings[301] ?? LookupData.LoadString(301, 5987, 8);

  public static string CachedString302() => LookupData.CachedStrings[302] ?? LookupData.LoadString(302, 5995, 9);

  public static string CachedString303() => LookupData.CachedStrings[303] ?? LookupData.LoadString(303, 6004, 51);

  public static string CachedString304() => LookupData.CachedStrings[304] ?? LookupData.LoadString(304, 6055, 11);

  public static string CachedString305() => LookupData.CachedStrings[305] ?? LookupData.LoadString(305, 6066, 39);

  public static string CachedString306() => LookupData.CachedStrings[306] ?? LookupData.LoadString(306, 6105, 5);

  public static string CachedString307() => LookupData.CachedStrings[307] ?? LookupData.LoadString(307, 6110, 9);

  public static string CachedString308() => LookupData.CachedStrings[308] ?? LookupData.LoadString(308, 6119, 18);

  public static string CachedString309() => LookupData.CachedStrings[309] ?? LookupData.LoadString(309, 6137, 29);

  /// <summary>
  /// Entry 310 is 2 bytes at 6166 and entry 311 is one byte at 6168, so entry 312 starts at 6169.
  /// </summary>
  public static string CachedString310() => LookupData.CachedStrings[310] ?? LookupData.LoadString(310, 6166, 2);

  public static string CachedString311() => LookupData.CachedStrings[311] ?? LookupData.LoadString(311, 6168, 1);

  public static string CachedString312() => LookupData.CachedStrings[312] ?? LookupData.LoadString(312, 6169, 10);

  public static string CachedString313() => LookupData.CachedStrings[313] ?? LookupData.LoadString(313, 6179, 22);

  public static string CachedString314() => LookupData.CachedStrings[314] ?? LookupData.LoadString(314, 6201, 24);

  public static string CachedString315() => LookupData.CachedStrings[315] ?? LookupData.LoadString(315, 6225, 6);

  public static string CachedString316() => LookupData.CachedStrings[316] ?? LookupData.LoadString(316, 6231, 14);

  /// <summary>
  /// Entry 317 spans 87 bytes from 6245, ending at 6332 where entry 318 begins.
  /// </summary>
  public static string CachedString317() => LookupData.CachedStrings[317] ?? LookupData.LoadString(317, 6245, 87);

  public static string CachedString318() => LookupData.CachedStrings[318] ?? LookupData.LoadString(318, 6332, 15);

  public static string CachedString319() => LookupData.CachedStrings[319] ?? LookupData.LoadString(319, 6347, 4);

  public static string CachedString320() => LookupData.CachedStrings[320] ?? LookupData.LoadString(320, 6351, 40);

  public static string CachedString321() => LookupData.CachedStrings[321] ?? LookupData.LoadString(321, 6391, 59);

  public static string CachedString322() => LookupData.CachedStrings[322] ?? LookupData.LoadString(322, 6450, 23);

  /// <summary>
  /// Entry 323 is 84 bytes from 6473 to 6557, the offset of entry 324.
  /// </summary>
  public static string CachedString323() => LookupData.CachedStrings[323] ?? LookupData.LoadString(323, 6473, 84);

  public static string CachedString324() => LookupData.CachedStrings[324] ?? LookupData.LoadString(324, 6557, 24);

  /// <summary>
  /// Entry 325 spans 562 bytes from 6581 to 7143. Its decoded string holds at most 562 characters,
  /// and fewer if it contains multi-byte sequences.
  /// </summary>
  public static string CachedString325() => LookupData.CachedStrings[325] ?? LookupData.LoadString(325, 6581, 562);

  public static string CachedString326() => LookupData.CachedStrings[326] ?? LookupData.LoadString(326, 7143, 23);

  /// <summary>
  /// Entry 327 is 506 bytes from 7166, ending at 7672.
  /// </summary>
  public static string CachedString327() => LookupData.CachedStrings[327] ?? LookupData.LoadString(327, 7166, 506);

  public static string CachedString328() => LookupData.CachedStrings[328] ?? LookupData.LoadString(328, 7672, 29);

  /// <summary>
  /// Entry 329 has the same 562-byte length as entry 325, but its own range (7701 to 8263) and its
  /// own slot, so equal lengths do not mean shared text.
  /// </summary>
  public static string CachedString329() => LookupData.CachedStrings[329] ?? LookupData.LoadString(329, 7701, 562);

  public static string CachedString330() => LookupData.CachedStrings[330] ?? LookupData.LoadString(330, 8263, 16);

  /// <summary>
  /// Entry 331 is 448 bytes, from 8279 to 8727.
  /// </summary>
  public static string CachedString331() => LookupData.CachedStrings[331] ?? LookupData.LoadString(331, 8279, 448);

  public static string CachedString332() => LookupData.CachedStrings[332] ?? LookupData.LoadString(332, 8727, 13);

  /// <summary>
  /// At 651 bytes, entry 333 is the longest range in the table. It starts at 8740 and ends at 9391,
  /// which is entry 334's offset.
  /// </summary>
  public static string CachedString333() => LookupData.CachedStrings[333] ?? LookupData.LoadString(333, 8740, 651);

  public static string CachedString334() => LookupData.CachedStrings[334] ?? LookupData.LoadString(334, 9391, 9);

  public static string CachedString335() => LookupData.CachedStrings[335] ?? LookupData.LoadString(335, 9400, 34);

  public static string CachedString336() => LookupData.CachedStrings[336] ?? LookupData.LoadString(336, 9434, 19);

  public static string CachedString337() => LookupData.CachedStrings[337] ?? LookupData.LoadString(337, 9453, 11);

  public static string CachedString338() => LookupData.CachedStrings[338] ?? LookupData.LoadString(338, 9464, 4);

  public static string CachedString339() => LookupData.CachedStrings[339] ?? LookupData.LoadString(339, 9468, 3);

  public static string CachedString340() => LookupData.CachedStrings[340] ?? LookupData.LoadString(340, 9471, 12);

  public static string CachedString341() => LookupData.CachedStrings[341] ?? LookupData.LoadString(341, 9483, 21);

  public static string CachedString342() => LookupData.CachedStrings[342] ?? LookupData.LoadString(342, 9504, 7);

  public static string CachedString343() => LookupData.CachedStrings[343] ?? LookupData.LoadString(343, 9511, 13);

  public static string CachedString344() => LookupData.CachedStrings[344] ?? LookupData.LoadString(344, 9524, 12);

  public static string CachedString345() => LookupData.CachedStrings[345] ?? LookupData.LoadString(345, 9536, 8);

  public static string CachedString346() => LookupData.CachedStrings[346] ?? LookupData.LoadString(346, 9544, 12);

  public static string CachedString347() => LookupData.CachedStrings[347] ?? LookupData.LoadString(347, 9556, 9);

  public static string CachedString348() => LookupData.CachedStrings[348] ?? LookupData.LoadString(348, 9565, 12);

  public static string CachedString349() => LookupData.CachedStrings[349] ?? LookupData.LoadString(349, 9577, 15);

  public static string CachedString350() => LookupData.CachedStrings[350] ?? LookupData.LoadString(350, 9592, 9);

  public static string CachedString351() => LookupData.CachedStrings[351] ?? LookupData.LoadString(351, 9601, 12);

  /// <summary>
  /// Entry 352 is the last decoded entry: 4 bytes from 9613, ending at byte 9617, which sets the
  /// minimum length of Utf8Data. Its slot is also the highest one LoadString ever writes.
  /// </summary>
  public static string CachedString352() => LookupData.CachedStrings[352] ?? LookupData.LoadString(352, 9613, 4);

  /// <summary>
  /// From here on, accessors only read their slot, with no ?? fallback and no byte range, so
  /// nothing in this class fills slots 353 through 522. Each of these accessors returns null until
  /// other code stores a string in its slot, and returns that stored string afterwards.
  /// </summary>
  public static string cJ() => LookupData.CachedStrings[353];

  public static string cj() => LookupData.CachedStrings[354];

  public static string hP() => LookupData.CachedStrings[355];

  public static string Cc() => LookupData.CachedStrings[356];

  public static string Es() => LookupData.CachedStrings[357];

  public static string hp() => LookupData.CachedStrings[358];

  public static string hQ() => LookupData.CachedStrings[359];

  public static string hq() => LookupData.CachedStrings[360];

  public static string hR() => LookupData.CachedStrings[361];

  public static string hr() => LookupData.CachedStrings[362];

  public static string hS() => LookupData.CachedStrings[363];

  public static string hs() => LookupData.CachedStrings[364];

  public static string hT() => LookupData.CachedStrings[365];

  /// <summary>
  /// E reads slot 366, while e further down reads slot 418. C# names are case-sensitive, so the two
  /// are separate methods with separate slots, as are pairs such as GJ and Gj.
  /// </summary>
  public static string E() => LookupData.CachedStrings[366];

  public static string cK() => LookupData.CachedStrings[367];

  public static string ck() => LookupData.CachedStrings[368];

  public static string cL() => LookupData.CachedStrings[369];

  /// <summary>
  /// GetString391 reads slot 370, and the twenty methods from GetString391 to GetString410 read
  /// slots 370 through 389. The number in each of these names is the slot index plus 21, not the
  /// slot itself.
  /// </summary>
  public static string GetString391() => LookupData.CachedStrings[370];

  public static string GetString392() => LookupData.CachedStrings[371];

  public static string GetString393() => LookupData.CachedStrings[372];

  public static string GetString394() => LookupData.CachedStrings[373];

  public static string GetString395() => LookupData.CachedStrings[374];

  public static string GetString396() => LookupData.CachedStrings[375];

  public static string GetString397() => LookupData.CachedStrings[376];

  public static string GetString398() => LookupData.CachedStrings[377];

  public static string GetString399() => LookupData.CachedStrings[378];

  public static string GetString400() => LookupData.CachedStrings[379];

  public static string GetString401() => LookupData.CachedStrings[380];

  public static string GetString402() => LookupData.CachedStrings[381];

  public static string GetString403() => LookupData.CachedStrings[382];

  public static string GetString404() => LookupData.CachedStrings[383];

  public static string GetString405() => LookupData.CachedStrings[384];

  public static string GetString406() => LookupData.CachedStrings[385];

  public static string GetString407() => LookupData.CachedStrings[386];

  public static string GetString408() => LookupData.CachedStrings[387];

  public static string GetString409() => LookupData.CachedStrings[388];

  public static string GetString410() => LookupData.CachedStrings[389];

  /// <summary>
  /// TextEntry847 reads slot 390, so its number does not match its slot index either.
  /// </summary>
  public static string TextEntry847() => LookupData.CachedStrings[390];

  public static string Gi() => LookupData.CachedStrings[391];

  public static string GJ() => LookupData.CachedStrings[392];

  public static string Gj() => LookupData.CachedStrings[393];

  public static string GK() => LookupData.CachedStrings[394];

  public static string Gk() => LookupData.CachedStrings[395];

  public static string GL() => LookupData.CachedStrings[396];

  public static string Gl() => LookupData.CachedStrings[397];

  public static string GM() => LookupData.CachedStrings[398];

  public static string Gm() => LookupData.CachedStrings[399];

  public static string GN() => LookupData.CachedStrings[400];

  public static string Gn() => LookupData.CachedStrings[401];

  public static string FX() => LookupData.CachedStrings[402];

  public static string GO() => LookupData.CachedStrings[403];

  public static string Go() => LookupData.CachedStrings[404];

  public static string GP() => LookupData.CachedStrings[405];

  /// <summary>
  /// Bd reads slot 406, sitting between GP at 405 and Gp at 407, so name order and slot order are
  /// not the same here.
  /// </summary>
  public static string Bd() => LookupData.CachedStrings[406];

  public static string Gp() => LookupData.CachedStrings[407];

  public static string GQ() => LookupData.CachedStrings[408];

  public static string BE() => LookupData.CachedStrings[409];

  public static string ca() => LookupData.CachedStrings[410];

  public static string Gq() => LookupData.CachedStrings[411];

  public static string GR() => LookupData.CachedStrings[412];

  public static string Gr() => LookupData.CachedStrings[413];

  public static string GS() => LookupData.CachedStrings[414];

  /// <summary>
  /// s, D, d, e and F read slots 415 through 419, in that order.
  /// </summary>
  public static string s() => LookupData.CachedStrings[415];

  public static string D() => LookupData.CachedStrings[416];

  public static string d() => LookupData.CachedStrings[417];

  public static string e() => LookupData.CachedStrings[418];

  public static string F() => LookupData.CachedStrings[419];

  public static string Ha() => LookupData.CachedStrings[420];

  public static string f() => LookupData.CachedStrings[421];

  public static string Hb() => LookupData.CachedStrings[422];

  public static string G() => LookupData.CachedStrings[423];

  public static string g() => LookupData.CachedStrings[424];

  public static string H() => LookupData.CachedStrings[425];

  public static string h() => LookupData.CachedStrings[426];

  public static string I() => LookupData.CachedStrings[427];

  public static string HB() => LookupData.CachedStrings[428];

  /// <summary>
  /// TextEntry826 and TextEntry827 read slots 429 and 430.
  /// </summary>
  public static string TextEntry826() => LookupData.CachedStrings[429];

  public static string TextEntry827() => LookupData.CachedStrings[430];

  public static string ak() => LookupData.CachedStrings[431];

  public static string aL() => LookupData.CachedStrings[432];

  public static string al() => LookupData.CachedStrings[433];

  public static string TextEntry799() => LookupData.CachedStrings[434];

  public static string TextEntry848() => LookupData.CachedStrings[435];

  /// <summary>
  /// GetString420 reads slot 436, while GetString419 and GetString418 read 442 and 443, so sorting
  /// these methods by the numbers in their names does not sort their slots.
  /// </summary>
  public static string GetString420() => LookupData.CachedStrings[436];

  public static string TextEntry851() => LookupData.CachedStrings[437];

  public static string TextEntry852() => LookupData.CachedStrings[438];

  public static string TextEntry853() => LookupData.CachedStrings[439];

  public static string TextEntry854() => LookupData.CachedStrings[440];

  public static string TextEntry855() => LookupData.CachedStrings[441];

  public static string GetString419() => LookupData.CachedStrings[442];

  public static string GetString418() => LookupData.CachedStrings[443];

  public static string GetString442() => LookupData.CachedStrings[444];

  public static string TextEntry856() => LookupData.CachedStrings[445];

  public static string TextEntry858() => LookupData.CachedStrings[446];

  public static string TextEntry859() => LookupData.CachedStrings[447];

  public static string TextEntry860() => LookupData.CachedStrings[448];

  public static string TextEntry861() => LookupData.CachedStrings[449];

  public static string TextEntry862() => LookupData.CachedStrings[450];

  public static string TextEntry863() => LookupData.CachedStrings[451];

  public static string TextEntry864() => LookupData.CachedStrings[452];

  public static string TextEntry865() => LookupData.CachedStrings[453];

  public static string TextEntry866() => LookupData.CachedStrings[454];

  /// <summary>
  /// TextEntry857 reads slot 455, which comes after TextEntry866 at 454. The numbered TextEntry
  /// methods from 851 to 876 do not map to slots in numeric order.
  /// </summary>
  public static string TextEntry857() => LookupData.CachedStrings[455];

  public static string TextEntry867() => LookupData.CachedStrings[456];

  public static string TextEntry868() => LookupData.CachedStrings[457];

  public static string TextEntry869() => LookupData.CachedStrings[458];

  public static string TextEntry870() => LookupData.CachedStrings[459];

  public static string TextEntry871() => LookupData.CachedStrings[460];

  public static string TextEntry872() => LookupData.CachedStrings[461];

  public static string TextEntry873() => LookupData.CachedStrings[462];

  public static string TextEntry874() => LookupData.CachedStrings[463];

  public static string TextEntry875() => LookupData.CachedStrings[464];

  public static string TextEntry876() => LookupData.CachedStrings[465];

  /// <summary>
  /// The seven methods from LootHistoryFont to KeySeparator read slots 466 through 472 in the same
  /// way as every other read-only accessor. Nothing in them decodes bytes, so they return null if
  /// those slots were never assigned.
  /// </summary>
  public static string LootHistoryFont() => LookupData.CachedStrings[466];

  public static string HistorySeparator() => LookupData.CachedStrings[467];

  public static string HistoryMove() => LookupData.CachedStrings[468];

  public static string FinishEditText() => LookupData.CachedStrings[469];

  public static string HistoryEmpty() => LookupData.CachedStrings[470];

  public static string LootHistoryResize() => LookupData.CachedStrings[471];

  public static string KeySeparator() => LookupData.CachedStrings[472];

  public static string Hf() => LookupData.CachedStrings[473];

  public static string HG() => LookupData.CachedStrings[474];

  public static string Hg() => LookupData.CachedStrings[475];

  public static string Cz() => LookupData.CachedStrings[476];

  public static string HH() => LookupData.CachedStrings[477];

  public static string cl() => LookupData.CachedStrings[478];

  public static string Hl() => LookupData.CachedStrings[479];

  public static string HM() => LookupData.CachedStrings[480];

  public static string ea() => LookupData.CachedStrings[481];

  public static string Hm() => LookupData.CachedStrings[482];

  public static string Cp() => LookupData.CachedStrings[483];

  public static string HN() => LookupData.CachedStrings[484];

  public static string Hn() => LookupData.CachedStrings[485];

  /// <summary>
  /// u and Z read slots 486 and 487.
  /// </summary>
  public static string u() => LookupData.CachedStrings[486];

  public static string Z() => LookupData.CachedStrings[487];

  public static string HO() => LookupData.CachedStrings[488];

  public static string Ho() => LookupData.CachedStrings[489];

  public static string BH() => LookupData.CachedStrings[490];

  public static string iB() => LookupData.CachedStrings[491];

  public static string BN() => LookupData.CachedStrings[492];

  public static string BF() => LookupData.CachedStrings[493];

  public static string eu() => LookupData.CachedStrings[494];

  public static string iC() => LookupData.CachedStrings[495];

  public static string ic() => LookupData.CachedStrings[496];

  public static string iD() => LookupData.CachedStrings[497];

  public static string id() => LookupData.CachedStrings[498];

  public static string ie() => LookupData.CachedStrings[499];

  public static string iE() => LookupData.CachedStrings[500];

  public static string eQ() => LookupData.CachedStrings[501];

  public static string iF() => LookupData.CachedStrings[502];

  public static string ib() => LookupData.CachedStrings[503];

  public static string @if() => LookupData.CachedStrings[504];

  public static string iG() => LookupData.CachedStrings[505];

  public static string ig() => LookupData.CachedStrings[506];

  public static string iH() => LookupData.CachedStrings[507];

  public static string ih() => LookupData.CachedStrings[508];

  public static string iI() => LookupData.CachedStrings[509];

  public static string ii() => LookupData.CachedStrings[510];

  public static string iJ() => LookupData.CachedStrings[511];

  public static string ij() => LookupData.CachedStrings[512];

  public static string iK() => LookupData.CachedStrings[513];

  public static string ik() => LookupData.CachedStrings[514];

  public static string iL() => LookupData.CachedStrings[515];

  public static string ei() => LookupData.CachedStrings[516];

  public static string @as() => LookupData.CachedStrings[517];

  public static string aS() => LookupData.CachedStrings[518];

  public static string bw() => LookupData.CachedStrings[519];

  public static string dz() => LookupData.CachedStrings[520];

  public static string EA() => LookupData.CachedStrings[521];

  /// <summary>
  /// Ea reads slot 522, the last of the 170 read-only slots that begin at 353.
  /// </summary>
  public static string Ea() => LookupData.CachedStrings[522];
}
