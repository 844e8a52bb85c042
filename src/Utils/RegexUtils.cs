/*
 * Holds regular-expression patterns as compile-time string constants for checking and splitting
 * input such as numbers, names, addresses, passwords, coordinates and device codes. The class has
 * no methods or state, and its values are inlined wherever they are referenced. Patterns anchored
 * with ^ and $ test a whole string. Unanchored ones, such as the email, URL and phone patterns,
 * succeed on a match anywhere in the input. Several patterns contain {PARAM=0} and {PARAM=1}
 * tokens, which must be replaced with numeric bounds before they express a length range.
 */
namespace JALLATIX.EIVS.CoreService.Utils
{
    /// <summary>
    /// Because the class is static and holds only const fields, it cannot be instantiated. Each
    /// value is copied into the assemblies that use it at compile time, so changing a pattern takes
    /// effect in those assemblies only after they are rebuilt.
    /// </summary>
    public static class RegexUtils
    {
        #region 中文字符
        /// <summary>
        /// 中文字符
        /// </summary>
        public const string MATCH_CHINESE_CHARACTER_STRING = @"[\u4e00-\u9fa5]";
        #endregion

        #region 双字节
        /// <summary>
        /// 双字节
        /// </summary>
        public const string MATCH_TWO_BYTE_CHARACTER_STRING = @"[^\x00-\xff]";
        #endregion

        #region 空白行
        /// <summary>
        /// 空白行
        /// </summary>
        public const string MATCH_BLANK_LINE = @"\n\s*\r";
        #endregion

        #region Html标记
        /// <summary>
        /// Html标记
        /// </summary>
        public const string MATCH_HTML_FORMAT = @"<(\S*?)[^>]*>.*?|<.*? />";
        #endregion

        #region 首尾空格
        /// <summary>
        /// 首尾空格
        /// </summary>
        public const string MATCH_STRING_WITH_SPACE_IN_HEAD_AND_TAIL = @"^\s*|\s*$";
        #endregion

        #region Email地址
        /// <summary>
        /// Email地址
        /// </summary>
        public const string MATCH_EMAIL_ADDRESS = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
        #endregion

        #region 网络地址URL
        /// <summary>
        /// 网络地址URL
        /// </summary>
        public const string MATCH_URL_FORMAT = @"[a-zA-z]+://[^\s]*";
        #endregion

        #region 帐号是否合法(字母开头，允许5-16字节，允许字母数字下划线)
        /// <summary>
        /// 帐号是否合法(字母开头，允许5-16字节，允许字母数字下划线)
        /// </summary>
        public const string MATCH_ACCOUNT_LEGAL = @"^[a-zA-Z][a-zA-Z0-9_]{4,15}$";
        #endregion

        #region 国内电话号码
        /// <summary>
        /// 国内电话号码
        /// </summary>
        public const string MATCH_CHINA_PHONE_NO = @"\d{3}-\d{8}|\d{4}-\d{7}";
        #endregion

        #region 腾讯QQ号
        /// <summary>
        /// 腾讯QQ号
        /// </summary>
        public const string MATCH_QQ_NO = @"[1-9][0-9]{4,}";
        #endregion

        #region 中国邮政编码
        /// <summary>
        /// 中国邮政编码
        /// </summary>
        public const string MATCH_CHINA_POST_NO = @"[1-9]\d{5}(?!\d)";
        #endregion

        #region 身份证
        /// <summary>
        /// 身份证
        /// </summary>
        public const string MATCH_IDENTITY_CARD_NO = @"\d{15}|\d{18}";
        #endregion

        #region IP地址
        /// <summary>
        /// IP地址
        /// </summary>
        public const string MATCH_IP_ADDRESS = @"\d+\.\d+\.\d+\.\d+";
        #endregion

        /// <summary>
        /// 匹配正整数，不包括0
        /// </summary>
        public const string MATCH_UINIT_EXCEPT_ZERO = @"^[1-9]\d*$";

        /// <summary>
        /// 匹配负整数，不包括0
        /// </summary>
        public const string MATCH_NEGATIVE_NO = @"^-[1-9]\d*$";

        /// <summary>
        /// 匹配整数
        /// </summary>
        public const string MATCH_INT = @"^(?:-?[1-9]\d*|0)$";

        /// <summary>
        /// 匹配非负整数（正整数 + 0）
        /// </summary>
        public const string MATCH_UNINT = @"^(?:[1-9]\d*|0)$";

        /// <summary>
        /// 匹配非正整数（负整数 + 0）
        /// </summary>
        public const string MATCH_NEGATIVE_NO_INCLUDE_ZERO = @"^(?:-[1-9]\d*|0)$";

        /// <summary>
        /// 匹配正浮点数
        /// </summary>
        public const string MATCH_POSITIVE_FLOAT_NO = @"^(?:[1-9]\d*\.\d*|0\.\d*[1-9]\d*)$";

        /// <summary>
        /// 匹配负浮点数
        /// </summary>
        public const string MATCH_NEGATIVE_FLOAT_NO = @"^-([1-9]\d*\.\d*|0\.\d*[1-9]\d*)$";

        /// <summary>
        /// 匹配浮点数
        /// </summary>
        public const string MATCH_FLOAT_NO = @"^-?([1-9]\d*\.\d*|0\.\d*[1-9]\d*|0?\.0+|0)$";

        /// <summary>
        /// 匹配非负浮点数（正浮点数 + 0）
        /// </summary>
        public const string MATCH_POSITIVE_FLOAT_NO_INCLUDE_ZERO = @"^(?:[1-9]\d*\.\d*|0\.\d*[1-9]\d*|0?\.0+|0)$";

        /// <summary>
        ///  匹配非正浮点数（负浮点数 + 0）
        /// </summary>
        public const string MATCH_NEGATIVE_FLOAT_NO_INCLUDE_ZERO = @"^(?:-([1-9]\d*\.\d*|0\.\d*[1-9]\d*)|0?\.0+|0)$";

        /// <summary>
        /// 匹配英文字母
        /// </summary>
        public const string MATCH_ENGLISH_CHAR_STRING = @"^[A-Za-z]+$";

        /// <summary>
        /// 匹配大写英文字母
        /// </summary>
        public const string MATCH_ENGLISH_CAPS_CHAR_STRING = "^[A-Z]+$";

        /// <summary>
        /// 匹配小写英文字母
        /// </summary>
        public const string MATCH_ENGLISH_LOWER_CHAR_STRING = "^[a-z]+$";

        /// <summary>
        ///  匹配英文和数字
        /// </summary>
        public const string MATCH_ENGLISH_AND_NO_CHAR_STRING = @"^[A-Za-z0-9]+$";

        /// <summary>
        /// 匹配英文字符、数字和下划线
        /// </summary>
        public const string MATCH_ENGLISH_NO_AND_UNDERLINE_STRING = @"^\w+$";

        /// <summary>
        /// 匹配路径(如果是路径，则不含/*?"<>|)，长度有限（1-200）
        /// </summary>
        public const string MATCH_DIR_PATH_STRING = "^[^/*?\"<>|]{1,200}$";

        /// <summary>
        /// 匹配数字字符串
        /// </summary>
        public const string MATCH_ONLY_NO = "^[0-9]*$";

        /// <summary>
        /// 匹配数字字符串的长度是n
        /// </summary>
        public const string MATCH_N_LENGTH_STRING = @"^\d{n}$";

        /// <summary>
        /// 匹配长度大于等于n的数字字符串
        /// </summary>
        public const string MATCH_N_LENGTH_LONGER_STRING = @"^\d{n,}$";

        /// <summary>
        /// 匹配长度为m~n的数字字符串
        /// </summary>
        public const string MATCH_M_TO_N_LENGTH_STRING = @"^\d{m,n}$";

        /// <summary>
        /// 匹配零或非零开头的数字字符串
        /// </summary>
        public const string MATCH_STRING_BEGIN_WITH_NO = @"^(0|[1-9][0-9]*)$";

        /// <summary>
        /// 匹配正数，正数两位小数
        /// </summary>
        public const string MATCH_POSITIVE_NO_WITH_TWO_DECIMAL_NO = @"^[0-9]+(\.[0-9]{2})?$";

        /// <summary>
        /// 匹配正数，正数最多三位小数
        /// </summary>
        public const string MATCH_POSITIVE_NO_WITH_MOST_THREE_DECIMAL_NO = @"^[0-9]+(\.[0-9]{1,3})?$";

        /// <summary>
        /// 匹配长度为3的字符串
        /// </summary>
        public const string MATCH_LENGTH_THREE_STRING = @"^.{3}$";

        /// <summary>
        /// 匹配英文字母开头的只能包含字母、数字和下划线的字符串
        /// </summary>
        public const string MATCH_PASSWORD_LEGAL = @"^[a-zA-Z]\w{5,17}$";

        /// <summary>
        /// 判断是不是不是%&'',;=?$" 等字符
        /// </summary>
        public const string MATCH_STRING_WITH_SPECIAL_CHAR = @"[^%&'',;=?$\x22]+";

        /// <summary>
        /// 月份
        /// </summary>
        public const string MATCH_MONTH = @"^(0?[1-9]|1[0-2])$";

        /// <summary>
        /// 日
        /// </summary>
        public const string MATCH_DATE = @"^((0?[1-9])|((1|2)[0-9])|30|31)$";

        /// <summary>
        /// 通用的（普通用户）账号安全验证
        /// </summary>
        public const string VALIDATE_COMMON_USER_ACCOUNT = "^[0-9a-zA-Z_-]{1,20}$";

        /// <summary>
        /// 通用的（普通用户）密码的安全验证
        /// </summary>
        public const string VALIDATE_COMMON_USER_PASSWORD = "^.{1,16}$";

        public const string VALIDATE_WINDOWS_REGION_ACCOUNT = @"^[0-9a-zA-Z][0-9a-zA-Z-\.]{0,62}[0-9a-zA-Z][\\][0-9a-zA-Z_-]{1,20}$";

        /// <summary>
        /// Accepts 0 to 16 characters, so an empty password passes, unlike
        /// VALIDATE_COMMON_USER_PASSWORD, which needs at least one. '.' does not match \n, so a
        /// value containing a newline fails.
        /// </summary>
        public const string VALIDATE_WINDOWS_REGION_PASSWORD = "^.{0,16}$";

        /// <summary>
        /// 通用的IP地址验证(支持 0.0.0.0 外网和 127.0.0.1)
        /// </summary>
        public const string VALIDATE_LOGIN_IP_LEGAL = @"^((1?\d?\d|(2([0-4]\d|5[0-5])))\.){3}(1?\d?\d|(2([0-4]\d|5[0-5])))$";

        /// <summary>
        /// 通用的端口验证
        /// </summary>
        public const string VALIDATE_PORT_LEGAL = "^([0-9]{1,4}|[0-5][0-9]{4}|6[0-4][0-9]{3}|65[0-4][0-9]{2}|655[0-2][0-9]|6553[0-5])$";

        /// <summary>
        /// 报警URL
        /// </summary>
        public const string VALIDATE_ALARM_URL = @"^\s*https?://.*";

        #region 报警规则

        /// <summary>
        /// A character class holding only a comma. Splitting "1,3,5" with it gives "1", "3" and
        /// "5", and two adjacent commas give an empty entry between them.
        /// </summary>
        public const string SPLIT_AlARMTYPE = @"[,]";

        #endregion

        #region 用户操作登录日志

        /// <summary>
        /// 联系人
        /// </summary>
        public const string LKG_EMAILS = "^(?:(?:\\s*[\\w\\.\\-]+@([\\w\\-]+\\.)+[\\w\\-]+\\s*(?:,\\s*[\\w\\.\\-]+@([\\w\\-]+\\.)+[\\w\\-]+\\s*)*)|\\s*)$";

        /// <summary>
        /// 电话
        /// </summary>
        public const string LKG_TELS = @"^(?:(?:\s*[\d\+\-\(\)]+\s*(?:,\s*[\d\+\-\(\)]+\s*)*)|\s*)$";

        /// <summary>
        /// Allows 0 to 32 hyphens, digits, letters or underscores. The empty string passes because
        /// the minimum count is 0.
        /// </summary>
        public const string VALIDATE_LOG_ACCOUNT_LEGAL = "^[-\\da-zA-Z_]{0,32}$";

        public const string MATCH_LOG_ACCOUNT_LENGTH = "^[\u0000-\uffff]{0,32}$";

        /// <summary>
        ///账户信息
        /// </summary>
        public const string SPLIT_ADDITIONALINFO = @"\s*[,:=]\s*|\s+";

        #endregion 用户操作登录日志

        #region 用户管理
        /// <summary>
        /// Accepts either a plus sign followed by 1 to 24 digits, or 0 to 25 bare digits. "" and
        /// "+123" pass, while a lone "+" or any value with spaces or hyphens fails.
        /// </summary>
        public const string VALIDATE_USER_TEL = "^(?:\\+\\d{1,24}|\\d{0,25})$";

        /// <summary>
        /// Uses the same address shape as MATCH_EMAIL_ADDRESS, but anchored and allowing
        /// surrounding whitespace. The bare \s* alternative lets an empty or all-blank value pass.
        /// </summary>
        public const string VALIDATE_USER_EMAIL = @"^(?:\s*\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*\s*|\s*)$";

        /// <summary>
        /// Allows 0 to 20 hyphens, underscores, letters or digits; empty input passes.
        /// </summary>
        public const string VALIDATE_USER_LOGINNAME = "^[-_0-9a-zA-Z]{0,20}$";

        #endregion 用户管理

        #region 角色管理

        /// <summary>
        /// Accepts one or two digits (0 to 99), including a leading zero such as "05".
        /// </summary>
        public const string VALIDATE_Role_PwdMinLength = "^[0-9]{1,2}$";

        #endregion 角色管理

        #region 智能

        public const string MATCH_INTELLIGENT_DIGITAL = @"^([0]|[1-9]\d{0,8}|[1-2][0-1]?[0-4]?[0-7]?[0-4]?[0-8]?[0-3]?[0-6]?[0-4]?[0-7]?)$";

        /// <summary>
        /// Allows 1 to 64 characters drawn from ASCII letters, digits and the U+4E00 to U+9FA5
        /// range also used by MATCH_CHINESE_CHARACTER_STRING. Spaces and punctuation fail.
        /// </summary>
        public const string MATCH_INTELLIGENT_FACEDB_NAME = @"^([0-9a-zA-Z\u4e00-\u9fa5]{1,64})$";

        /// <summary>
        /// Uses the same character set as MATCH_INTELLIGENT_FACEDB_NAME with a length of 0 to 80,
        /// so an empty value passes.
        /// </summary>
        public const string MATCH_INTELLIGENT_FACEINFO_NAME = @"^([0-9a-zA-Z\u4e00-\u9fa5]{0,80})$";

        /// <summary>
        /// Allows 1 to 64 letters, digits or underscores. Unlike the neighbouring name patterns, it
        /// admits no CJK characters.
        /// </summary>
        public const string MATCH_INTELLIGENT_FACEINFO_ID = @"^([_0-9a-zA-Z]{1,64})$";

        /// <summary>
        /// Uses the same letter, digit and CJK set with a length of 0 to 20; empty passes.
        /// </summary>
        public const string MATCH_INTELLIGENT_FACEINFO_RACE = @"^([0-9a-zA-Z\u4e00-\u9fa5]{0,20})$";

        /// <summary>
        /// ([5]|[^5]) matches every character, newline included, because [^5] covers \n where '.'
        /// would not. The pattern therefore limits only length, to 256 characters.
        /// </summary>
        public const string MATCH_INTELLIGENT_FACEINFO_DESC = @"^([5]|[^5]){0,256}$";

        /// <summary>
        /// Allows 1 to 127 characters from the letter, digit and CJK set.
        /// </summary>
        public const string MATCH_INTELLIGENT_SCENE_NAME = @"^([0-9a-zA-Z\u4e00-\u9fa5]{1,127})$";

        /// <summary>
        /// Exactly one digit from 1 to 8, so "0", "9" and "10" fail.
        /// </summary>
        public const string MATCH_INTELLIGENT_SPLIT_SIZE = @"^([1-8]{1})$";

        /// <summary>
        /// Traces: "7" and "42" pass via the first alternative, "199" via ^1\d{2}$, "249" via
        /// ^2[0-4]\d$, and "256" via ^25[0-6]$. "0" and "257" fail.
        /// </summary>
        public const string VALIDATE_RANGE_1_256 = @"^[1-9][0-9]?$|^1\d{2}$|^2[0-4]\d$|^25[0-6]$";//1-256

        /// <summary>
        /// Covers 0 to 30: a single digit, 10 to 29 via [1-2][0-9], or exactly 30. "05" and "31"
        /// fail.
        /// </summary>
        public const string VALIDATE_RANGE_0_30 = @"^[0-9]$|^[1-2][0-9]$|^30$";

        /// <summary>
        /// A single-digit value such as "5" fails because the first alternative needs at least two
        /// characters. 10000 is accepted only by the second alternative.
        /// </summary>
        public const string EYE_DISTANCE = @"^[^0]\d{1,3}$|^10000$";

        /// <summary>
        /// Covers 0 to 255 with no leading zero: "07" fails, "255" passes and "256" fails.
        /// </summary>
        public const string FACE_QUALITY = @"^[0-9]$|^[1-9]\d$|^1\d{2}$|^2[0-4]\d$|^25[0-5]$"; //0~255

        /// <summary>
        /// Covers 0 to 100; "100" comes only from the last alternative, so "101" fails.
        /// </summary>
        public const string FACE_CONFIDENCE = @"^[0-9]$|^[1-9]\d$|^100$"; //0~100

        /// <summary>
        /// Covers 0 to 180: 100 to 179 via 1[0-7]\d, plus exactly 180; "181" fails.
        /// </summary>
        public const string FACE_THRESHOLD = @"^[0-9]$|^[1-9]\d$|^1[0-7]\d$|^180$"; //0~180

        #endregion 智能

        /// <summary>
        /// The tokens give the minimum and maximum length. Replacing them with 1 and 32 turns the
        /// tail into the quantifier {1,32}. Left unreplaced, the braces are not a valid quantifier
        /// and .NET reads them as literal text. The set allows hyphens, underscores, letters,
        /// digits and CJK characters.
        /// </summary>
        public const string VALIDATE_COMMON_NAME = @"^[-_0-9a-zA-Z\u4e00-\u9fa5]{{PARAM=0},{PARAM=1}}$";

        /// <summary>
        /// Takes the same length tokens as VALIDATE_COMMON_NAME but allows ASCII characters only,
        /// with no CJK.
        /// </summary>
        public const string VALIDATE_DIGIT_LETTER = @"^[-_0-9a-zA-Z]{{PARAM=0},{PARAM=1}}$";

        /// <summary>
        /// Extends the VALIDATE_DIGIT_LETTER set with @ and #.
        /// </summary>
        public const string VALIDATE_DIGIT_LETTER_EX = @"^[-_0-9a-zA-Z@#]{{PARAM=0},{PARAM=1}}$";

        /// <summary>
        /// Extends the VALIDATE_DIGIT_LETTER set with the space character.
        /// </summary>
        public const string VALIDATE_DIGIT_BLANK_LETTER = @"^[-_0-9a-zA-Z ]{{PARAM=0},{PARAM=1}}$";

        /// <summary>
        /// 通用密码正则
        /// <para>`~!@#$%^&*()-_=+\|[{}];:'",<.>/?</para>
        /// </summary>
        public const string VALIDATE_COOMON_PWD = @"^[0-9a-zA-Z`~!@#$%^&*()-_=+\|\[{}\];:'"",<.>/?]{{PARAM=0},{PARAM=1}}$";

        /// <summary>
        /// 现阶段设备密码特殊字符验证
        /// </summary>
        public const string VALIDATE_DEVICE_PWD = @"^[-_0-9a-zA-Z`~!#%$+@()^&*=\[{}\];:.?]{6,16}$";

        public const string VALIDATE_STANDARD_IPV4 = @"(^((1?\d?\d|(2([0-4]\d|5[0-5])))\.){3}(1?\d?\d|(2([0-4]\d|5[0-5])))$)|(^\s{0,0}$)";

        /// <summary>
        /// Matches digits within the token length range, or the empty string via ^\s{0,0}$.
        /// </summary>
        public const string VALIDATE_SPEC_LENGTH_DIGIT = @"^\d{{PARAM=0},{PARAM=1}}$|(^\s{0,0}$)";

        /// <summary>
        /// Each token serves as an exact length. With 18 and 20, only digit strings of exactly 18
        /// or 20 characters pass, and empty input fails.
        /// </summary>
        public const string VALIDATE_SPEC_LENGTH_DIGIT_NO_EMPTY = @"^\d{{PARAM=0},{PARAM=0}}$|^\d{{PARAM=1},{PARAM=1}}$";

        /// <summary>
        /// An optional minus sign, then either 180 with 1 to 12 zero decimals, or 0 to 179 with 1
        /// to 12 decimals. "-180.0" and "179.999" pass, "180.5" fails, and empty input passes.
        /// </summary>
        public const string VALIDATE_LONGITUDE =
            @"^-?(?:180(?:\.0{1,12})?|(?:1[0-7]\d|[1-9]\d|\d)(?:\.\d{1,12})?)$|(^\s{0,0}$)";

        /// <summary>
        /// Latitude version of the longitude check: 0 to 89 with up to 12 decimals, or 90 with zero
        /// decimals only. "90.1" fails and empty input passes.
        /// </summary>
        public const string VALIDATE_LATITUDE =
            @"^-?(?:90(?:\.0{1,12})?|(?:[1-8]\d|\d)(?:\.\d{1,12})?)$|(^\s{0,0}$)";

        /// <summary>
        /// Covers 0 to 999 with no leading zero and an optional one- or two-digit fraction.
        /// "999.99" passes; "1000", "0.123" and negative values fail.
        /// </summary>
        public const string VALIDATE_HEIGHT = @"^(?:(0|(?:[1-9]\d{0,2}))(?:\.\d{1,2})?)$";

        /// <summary>
        /// Accepts a single digit 1 to 9, or a non-zero digit followed by a token-ranged count of
        /// digits. With tokens 1 and 3, every value from 1 to 9999 passes.
        /// </summary>
        public const string VALIDATE_SPEC_POSITIVE_INTEGER = @"^([1-9]|[1-9]\d{{PARAM=0},{PARAM=1}})$";

        /// <summary>
        /// Accepts 3600, two-digit values from 30 to 99, three-digit values from 100 to 999, and
        /// four-digit values from 1000 to 3599.
        /// </summary>
        public const string VALIDATE_RANGE_30_3600 = @"^(?:3600|[12]\d{3}|3[0-5]\d{2}|[1-9]\d{2}|[3-9]\d)$";

        /// <summary>
        /// 去除通用特殊字符 [ '|\|;|"|)|<|>|$|%|@|:|/|?|*|\| ] 的验证
        /// <para>注意：包含 -- (双重中划线)</para>
        /// </summary>
        public const string VALIDATE_COMMON_SPEC_CHARACTER = @"['|\\|;|""|)|<|>|$|%|@|:|/|?|*|\|]|--";

        /// <summary>
        /// 去除通用特殊字符的名称验证
        /// <para>注意：首单中划线OK，但不允许双中划线！</para>
        /// </summary>
        public const string VALIDATE_COMMON_NAME_SPEC_CHARACTER = @"^([^'|""|)|;|<|>|$|%|@|\-|:|/|?|*|\\|\|]?(-(?!-))?){{PARAM=0},{PARAM=1}}$";

        /// <summary>
        /// 验证偶数位
        /// </summary>
        public const string VALIDATE_COMMON_EVEN_DIGIT = @"^\d*[02468]$";

        /// <summary>
        /// Allows 1 to 256 letters, digits and the listed URL punctuation; spaces fail. Only the
        /// character set and length are checked, so "::::" also passes.
        /// </summary>
        public const string VALIDATE_COMMON_URL = @"^[-_0-9a-zA-Z.?:\/,;@&%=+#]{1,256}$";

        //1~81
        public const string VALIDATE_COMMON_TVWall_Count = @"^[1-9]$|^[1-7][0-9]$|^8[01]$";

        //1~1000
        public const string VALIDATE_COMMON_RecordLock_Duration = @"^([1-9]\d{0,2}|1000)$";

        //透明通道8位验证（数字和大小写字母）
        public const string VALIDATE_COMMON_TransparentParameter = @"^[0-9a-fA-F]{8}$|(^\s{0,0}$)";

        public const string DEV_VALIDATE_STANDARD_IPV4 = @"([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}";

        public const string DEV_VALIDATE_SPEC_POSITIVE_INTEGER = @"[1-9]|[1-9]\d|[1-9]\d{2}|[1-9]\d{3}|[1-6][0-5]{2}[0-3][0-5]";

        /// <summary>
        /// Unanchored 1 to 20 characters excluding &amp; &lt; &gt; " ' ( ) / : * ? |. Any run of
        /// allowed characters produces a match, so a whole-string test must also check that the
        /// match covers the input.
        /// </summary>
        public const string DEV_VALIDATE_STANDARD_NAME = @"[^&<>\""'()/:*?|]{1,20}";

        /// <summary>
        /// Allows 0 to 20 digits; empty input passes.
        /// </summary>
        public const string DEV_VALIDATE_SPEC_INTEGER = @"^\d{0,20}$";

        /// <summary>
        /// Accepts digit codes of length 2, 4, 6, 8, 18 or 20 only; "123" and a 10-digit code fail.
        /// </summary>
        public const string CONN_DOMAIN_CODE = @"^(\d{2}|\d{4}|\d{6}|\d{8}|\d{18}|\d{20})$";//2-4-6-8-18-20

        /// <summary>
        /// Unanchored form of ValidateDevAndGroupName: runs of 1 to 40 characters excluding &amp;
        /// &lt; &gt; \ ' ( ) / @ : * ? | ; $ % # !.
        /// </summary>
        public const string DEV_VALIDATE_STANDARD_GROUPANDDEVNAME = @"[^&<>\\\'()/@:*?|;$%#@!]{1,40}";

        /// <summary>
        /// Anchored, so the whole name must be 1 to 40 allowed characters: "Cam 1" passes and "a/b"
        /// fails.
        /// </summary>
        public const string ValidateDevAndGroupName = @"^[^&<>\\\'()/@:*?|;$%#@!]{1,40}$";

        /// <summary>
        /// Allows 1 to 32 hyphens, underscores, letters or digits.
        /// </summary>
        public const string ValidateDevUser = @"^[-_0-9a-zA-Z]{1,32}$";

        /// <summary>
        /// Uses the same character set as VALIDATE_COOMON_PWD with the length fixed at 1 to 16
        /// instead of tokens.
        /// </summary>
        public const string ValidateDevPwd = @"^[0-9a-zA-Z`~!@#$%^&*()-_=+\|\[{}\];:'"",<.>/?]{1,16}$";

        /// <summary>
        /// 光鍵7位设备规则
        /// </summary>
        public const string TEYES_DeviceCodeValidate = @"^(?:\d{7}|)$";

        /// <summary>
        ///28181 20位设备规则
        /// </summary>
        public const string T28181_DeviceCodeValidate = @"^\d{18}$|^\d{20}$";

        /// <summary>
        ///ONVIF 16位设备规则
        /// </summary>
        public const string ONVIF_DeviceCodeValidate = @"^(?:\d{16}|)$";

        /// <summary>
        /// 抓图周期数验证
        /// </summary>
        public const string VALIDATE_CAPTURE_TIME_Intervel = @"^(([1-9])|([1-5][0-9])|([6][0]))$";
    }
}
