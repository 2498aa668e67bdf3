namespace EasyMobile
{
    /// <summary>
    /// A list of countries that are considered to be part of the European Economic Area (EEA).
    /// </summary>
    public enum EEACountries
    {
        /// <summary>
        /// None is 0, and the codes count up implicitly from AT = 1 in declaration order to TR =
        /// 44, so inserting a member shifts every value after it. GR (12) and EL (32) both name
        /// Greece, and GB (28) and UK (33) both name the United Kingdom, so a check for either
        /// country must test both values. The list also holds codes outside the EU, such as IS, LI,
        /// NO, CH, AL, BA, MK, XK, ME, RS and TR, so being in this enum is wider than EU
        /// membership.
        /// </summary>
        None,

        /// <summary>
        /// Austria. ISO 3166-1 alpha-2 Country Code: AT.
        /// </summary>
        AT,

        /// <summary>
        /// Belgium. ISO 3166-1 alpha-2 Country Code: BE.
        /// </summary>
        BE,

        /// <summary>
        /// Bulgaria. ISO 3166-1 alpha-2 Country Code: BG.
        /// </summary>
        BG,

        /// <summary>
        /// Croatia. ISO 3166-1 alpha-2 Country Code: HR.
        /// </summary>
        HR,

        /// <summary>
        /// Cyprus. ISO 3166-1 alpha-2 Country Code: CY.
        /// </summary>
        CY,

        /// <summary>
        /// Czech Republic. ISO 3166-1 alpha-2 Country Code: CZ.
        /// </summary>
        CZ,

        /// <summary>
        /// Denmark. ISO 3166-1 alpha-2 Country Code: DK.
        /// </summary>
        DK,

        /// <summary>
        /// Estonia. ISO 3166-1 alpha-2 Country Code: EE.
        /// </summary>
        EE,

        /// <summary>
        /// Finland. ISO 3166-1 alpha-2 Country Code: FI.
        /// </summary>
        FI,

        /// <summary>
        /// France. ISO 3166-1 alpha-2 Country Code: FR.
        /// </summary>
        FR,

        /// <summary>
        /// Germany. ISO 3166-1 alpha-2 Country Code: DE.
        /// </summary>
        DE,

        /// <summary>
        /// Greece. ISO 3166-1 alpha-2 Country Code: GR.
        /// </summary>
        GR,

        /// <summary>
        /// Hungary. ISO 3166-1 alpha-2 Country Code: HU.
        /// </summary>
        HU,

        /// <summary>
        /// Ireland. ISO 3166-1 alpha-2 Country Code: IE.
        /// </summary>
        IE,

        /// <summary>
        /// Italy. ISO 3166-1 alpha-2 Country Code: IT.
        /// </summary>
        IT,

        /// <summary>
        /// Latvia. ISO 3166-1 alpha-2 Country Code: LV.
        /// </summary>
        LV,

        /// <summary>
        /// Lithuania. ISO 3166-1 alpha-2 Country Code: LT.
        /// </summary>
        LT,

        /// <summary>
        /// Luxembourg. ISO 3166-1 alpha-2 Country Code: LU.
        /// </summary>
        LU,

        /// <summary>
        /// Malta. ISO 3166-1 alpha-2 Country Code: MT.
        /// </summary>
        MT,

        /// <summary>
        /// Netherlands. ISO 3166-1 alpha-2 Country Code: NL.
        /// </summary>
        NL,

        /// <summary>
        /// Poland. ISO 3166-1 alpha-2 Country Code: PL.
        /// </summary>
        PL,

        /// <summary>
        /// Portugal. ISO 3166-1 alpha-2 Country Code: PT.
        /// </summary>
        PT,

        /// <summary>
        /// Romania. ISO 3166-1 alpha-2 Country Code: RO.
        /// </summary>
        RO,

        /// <summary>
        /// Slovakia. ISO 3166-1 alpha-2 Country Code: SK.
        /// </summary>
        SK,

        /// <summary>
        /// Slovenia. ISO 3166-1 alpha-2 Country Code: SI.
        /// </summary>
        SI,

        /// <summary>
        /// Spain. ISO 3166-1 alpha-2 Country Code: ES.
        /// </summary>
        ES,

        /// <summary>
        /// Sweden. ISO 3166-1 alpha-2 Country Code: SE.
        /// </summary>
        SE,

        /// <summary>
        /// United Kingdom. ISO 3166-1 alpha-2 Country Code: GB.
        /// </summary>
        GB,

        /// <summary>
        /// French Guiana. ISO 3166-1 alpha-2 Country Code: GF.
        /// </summary>
        GF,

        /// <summary>
        /// French Polynesia. ISO 3166-1 alpha-2 Country Code: PF.
        /// </summary>
        PF,


        /// <summary>
        /// French Southern and Antarctic Lands. ISO 3166-1 alpha-2 Country Code: TF.
        /// </summary>
        TF,

        /// <summary>
        /// Greece. ISO 3166-1 alpha-2 Country Code: EL.
        /// </summary>
        /// <remarks>
        /// Use an explicit ISO code used by certain platforms such as IDFA on iOS 11+.
        /// </remarks>
        EL,
        
        /// <summary>
        /// United Kingdom. ISO 3166-1 alpha-2 Country Code: UK.
        /// </summary>
        /// <remarks>
        /// Use an explicit ISO code used by certain platforms such as IDFA on iOS 11+.
        /// </remarks>
        UK,

        /// <summary>
        /// Iceland. ISO 3166-1 alpha-2 Country Code: IS.
        /// </summary>
        /// <remarks>
        /// Not in the EU but implements favorable consumer rights.
        /// </remarks>
        IS,

        /// <summary>
        /// Liechtenstein. ISO 3166-1 alpha-2 Country Code: LI.
        /// </summary>
        LI,

        /// <summary>
        /// Norway. ISO 3166-1 alpha-2 Country Code: NO.
        /// </summary>
        NO,

        /// <summary>
        /// Switzerland. ISO 3166-1 alpha-2 Country Code: CH.
        /// </summary>
        CH,

        /// <summary>
        /// Albania. ISO 3166-1 alpha-2 Country Code: AL.
        /// </summary>
        AL,

        /// <summary>
        /// Bosnia and Herzegovina. ISO 3166-1 alpha-2 Country Code: BA.
        /// </summary>
        BA,

        /// <summary>
        /// North Macedonia. ISO 3166-1 alpha-2 Country Code: MK.
        /// </summary>
        MK,

        /// <summary>
        /// Kosovo. ISO 3166-1 alpha-2 Country Code: XK, as XX will be reserved.
        /// </summary>
        XK,

        /// <summary>
        /// Montenegro. ISO 3166-1 alpha-2 Country Code: ME.
        /// </summary>
        ME,

        /// <summary>
        /// Serbia. ISO 3166-1 alpha-2 Country Code: RS.
        /// </summary>
        RS,

        /// <summary>
        /// Turkey. ISO 3166-1 alpha-2 Country Code: TR.
        /// </summary>
        TR,
    }

    /// <summary>
    /// Defines whether the device is in EEA, not in EEA or this status is unknown.
    /// </summary>
    public enum EEARegionStatus
    {
        /// <summary>
        /// The region status is unknown due to, for example, the device does not have enough data to determine the region status or an error occurred.
        /// </summary>
        Unknown,

        /// <summary>
        /// The user's device is in EEA.
        /// </summary>
        InEEA,

        /// <summary>
        /// The user's device is not in EEA.
        /// </summary>
        NotInEEA
    }

    /// <summary>
    /// A list of methods that can be used to validate the device's EEA region status.
    /// </summary>
    public enum EEARegionValidationMethods
    {
        /// <summary>
        /// Use Google service (on Android only).
        /// </summary>
        GoogleService,

        /// <summary>
        /// Use telephony service (such as by obtaining ISO country code).
        /// </summary>
        Telephony,

        /// <summary>
        /// Use the device's time zones.
        /// </summary>
        Timezone,

        /// <summary>
        /// Use the device's current locale.
        /// </summary>
        Locale
    }
}
