/*
 * A static lookup table gives the region code assumed for a language when a culture names only the
 * language, for example "de" gives "DE" and "ta" gives "IN".
 */
namespace DorroFen
{
    
    /// <summary>
    /// Language code -> default region mapping.
    /// </summary>
    public static class LanguageDefaultRegions
    {
        /// <summary>
        /// With the InvariantCultureIgnoreCase comparer, "EN", "en" and "En" all return "US". Keys
        /// are mostly two letters, but some have three letters and one is "roa-rup". Several
        /// languages share a region, for example "eu", "ca" and "gl" all map to "ES". A few values
        /// are "001" instead of two letters. The indexer throws KeyNotFoundException for an absent
        /// code, whereas TryGetValue returns false. A duplicate key, including one that differs
        /// only in case, would make the collection initializer throw during type initialization.
        /// </summary>
        public static readonly Dictionary<string,string> Map = new(StringComparer.InvariantCultureIgnoreCase)
        {
            {"en","US"},{"fr","FR"},{"de","DE"},{"it","IT"},{"es","ES"},{"pt","PT"},{"ru","RU"},{"nl","NL"},
            {"sv","SE"},{"da","DK"},{"fi","FI"},{"nb","NO"},{"pl","PL"},{"cs","CZ"},{"sk","SK"},{"sl","SI"},
            {"hr","HR"},{"hu","HU"},{"el","GR"},{"tr","TR"},{"ro","RO"},{"bg","BG"},{"et","EE"},{"lv","LV"},
            {"lt","LT"},{"mt","MT"},{"ga","IE"},{"cy","GB"},{"eu","ES"},{"ca","ES"},{"gl","ES"},{"is","IS"},
            {"mk","MK"},{"sq","AL"},{"sr","RS"},{"bs","BA"},{"me","ME"},{"uk","UA"},{"be","BY"},{"zh","CN"}, {"ja","JP"}, {"ko","KR"}, {"hi","IN"},{"bn","BD"}, {"ta","IN"}, {"te","IN"}, {"ml","IN"},{"kn","IN"}, {"gu","IN"}, {"pa","IN"}, {"or","IN"},{"as","IN"}, {"mr","IN"}, {"ne","NP"}, {"si","LK"},{"my","MM"}, {"km","KH"}, {"lo","LA"}, {"th","TH"}, {"vi","VN"}, {"id","ID"}, {"ms","MY"}, {"tl","PH"},{"ka","GE"}, {"hy","AM"}, {"az","AZ"}, {"kk","KZ"}, {"ky","KG"}, {"uz","UZ"}, {"tk","TM"}, {"tg","TJ"}, {"mn","MN"},{"ar","SA"},{"fa","IR"}, {"he","IL"}, {"ur","PK"}, {"ku","TR"}, {"ps","AF"}, {"sd","PK"}, {"sw","TZ"},
            {"zu","ZA"}, {"xh","ZA"}, {"af","ZA"}, {"st","ZA"}, {"tn","ZA"}, {"ss","ZA"}, {"ve","ZA"}, {"ts","ZA"}, {"nr","ZA"}, {"nso","ZA"}, {"am","ET"},{"ti","ER"}, {"om","ET"}, {"so","SO"},{"ha","NG"}, {"yo","NG"}, {"ig","NG"}, {"ff","SN"}, {"wo","SN"}, {"bm","ML"}, {"rn","BI"},{"rw","RW"}, {"lg","UG"}, {"mg","MG"}, {"ny","MW"}, {"sn","ZW"}, {"nd","ZW"},
            {"fo","FO"}, {"kw","GB"}, {"gd","GB"}, {"br","FR"}, {"co","FR"}, {"oc","FR"}, {"rm","CH"},{"fur","IT"}, {"sc","IT"}, {"vec","IT"}, {"wa","BE"}, {"lb","LU"}, {"li","NL"}, {"fy","NL"},{"nds","DE"}, {"dsb","DE"}, {"hsb","DE"},
            {"dv","MV"}, {"dz","BT"}, {"bo","CN"}, {"ug","CN"}, {"ii","CN"},
            {"za","CN"}, {"mi","NZ"}, {"sm","WS"}, {"to","TO"}, {"fj","FJ"}, {"ty","PF"}, {"na","NR"}, {"ch","GU"}, {"mh","MH"}, {"gil","KI"},{"tvl","TV"}, {"niu","NU"}, {"tkl","TK"},
            {"iu","CA"}, {"kl","GL"}, {"ik","US"}, {"gn","PY"}, {"ay","BO"}, {"qu","PE"}, {"ak","GH"}, {"tw","GH"}, {"ee","GH"}, {"xog","UG"},{"luo","KE"}, {"kam","KE"}, {"mer","KE"}, {"luy","KE"}, {"guz","KE"}, {"kln","KE"}, {"mas","KE"}, {"eo","001"}, {"ia","001"},{"ie","001"}, {"io","001"}, {"vo","001"},
            {"ckb","IQ"}, {"lrc","IR"}, {"mzn","IR"}, {"glk","IR"}, {"bal","PK"}, {"bpy","BD"}, {"sa","IN"}, {"pi","IN"},{"sgn","US"}, {"la","VA"}, {"grc","GR"}, {"cop","EG"}, {"got","SE"}, {"non","IS"}, {"ang","GB"}, {"gmh","DE"}, {"fro","FR"},{"pro","FR"}, {"osp","ES"}, {"roa-rup","RO"},
        };
    }
}
