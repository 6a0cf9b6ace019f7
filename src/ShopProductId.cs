/// <summary>
/// Defines string identifiers in four families: chip, offer, ticket and spin packs. Every string
/// shares one dotted prefix and ends in the family word plus a two-digit number. The class has only
/// static fields and no methods, so other code reads the fields directly.
/// </summary>
public class ShopProductId
{
   /// <summary>
   /// The chip pack suffixes run 01 to 10, and each field's suffix matches its string, so
   /// CHIPSPACK_03 holds a value ending in "chipspack03".
   /// </summary>
   public static string CHIPSPACK_01 = "com.norvira.pokerworld.chipspack01";
   public static string CHIPSPACK_02 = "com.norvira.pokerworld.chipspack02";
   public static string CHIPSPACK_03 = "com.norvira.pokerworld.chipspack03";
   public static string CHIPSPACK_04 = "com.norvira.pokerworld.chipspack04";
   public static string CHIPSPACK_05 = "com.norvira.pokerworld.chipspack05";
   public static string CHIPSPACK_06 = "com.norvira.pokerworld.chipspack06";
   public static string CHIPSPACK_07 = "com.norvira.pokerworld.chipspack07";
   public static string CHIPSPACK_08 = "com.norvira.pokerworld.chipspack08";
   public static string CHIPSPACK_09 = "com.norvira.pokerworld.chipspack09";
   public static string CHIPSPACK_10 = "com.norvira.pokerworld.chipspack10";

   /// <summary>
   /// The offer packs follow the same 01 to 10 pattern, under their own family word.
   /// </summary>
   public static string OFFERPACK_01 = "com.norvira.pokerworld.offerpack01";
   public static string OFFERPACK_02 = "com.norvira.pokerworld.offerpack02";
   public static string OFFERPACK_03 = "com.norvira.pokerworld.offerpack03";
   public static string OFFERPACK_04 = "com.norvira.pokerworld.offerpack04";
   public static string OFFERPACK_05 = "com.norvira.pokerworld.offerpack05";
   public static string OFFERPACK_06 = "com.norvira.pokerworld.offerpack06";
   public static string OFFERPACK_07 = "com.norvira.pokerworld.offerpack07";
   public static string OFFERPACK_08 = "com.norvira.pokerworld.offerpack08";
   public static string OFFERPACK_09 = "com.norvira.pokerworld.offerpack09";
   public static string OFFERPACK_10 = "com.norvira.pokerworld.offerpack10";

   /// <summary>
   /// The ticket packs stop at 06, so this family has only six identifiers.
   /// </summary>
   public static string TICKETPACK_01 = "com.norvira.pokerworld.ticketpack01";
   public static string TICKETPACK_02 = "com.norvira.pokerworld.ticketpack02";
   public static string TICKETPACK_03 = "com.norvira.pokerworld.ticketpack03";
   public static string TICKETPACK_04 = "com.norvira.pokerworld.ticketpack04";
   public static string TICKETPACK_05 = "com.norvira.pokerworld.ticketpack05";
   public static string TICKETPACK_06 = "com.norvira.pokerworld.ticketpack06";

   /// <summary>
   /// The spin pack numbers skip values: only 01, 05 and 08 exist, so no field here matches 02, 03,
   /// 04, 06 or 07.
   /// </summary>
   public static string SPINPACK_01 = "com.norvira.pokerworld.spinpack01";
   public static string SPINPACK_05 = "com.norvira.pokerworld.spinpack05";
   public static string SPINPACK_08 = "com.norvira.pokerworld.spinpack08";

}
