/// <summary>
/// 时间转换器
/// </summary>
public class DateTimeUtil
{
    /// <summary>
    /// 1970-01-01 08:00 对应的ticks数字
    /// </summary>
    public const long STANDARD_JAVA_UTC_TIME_TICKS = 621356256000000000;

    /// <summary>
    /// 标准的java时间表示法
    /// </summary>
    public static readonly System.DateTime STANDARD_JAVA_UTC_TIME = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
    /// <summary>
    /// Layout patterns used by GetTimeStr for the date styles.
    /// </summary>
    public const string str_yyyy_MM_dd_HH_mm = "yyyy-MM-dd HH:mm";
    public const string str_yyyy_MM_dd = "yyyy-MM-dd";
    public const string str_yyyy_MM_dd_HH_mm_ss = "yyyy-MM-dd HH:mm:ss";
    /// <summary>
    /// 二进制bit位
    /// </summary>
    private const byte BIT_HOUR = 4;
    /// <summary>
    /// Each bit marks a field as non-zero; GetDayHourMinTime reuses the same bits for days, hours
    /// and minutes.
    /// </summary>
    private const byte BIT_MINUTE = 2;
    private const byte BIT_SECOND = 1;
    /// <summary>
    /// 时间的格式 包含 时 分 秒
    /// </summary>
    public const byte TIME_FORMAT_OOO = BIT_HOUR | BIT_MINUTE | BIT_SECOND;
    /// <summary>
    /// 无 时 有 分 有 秒
    /// </summary>
    public const byte TIME_FORMAT_XOO = BIT_MINUTE | BIT_SECOND;
    /// <summary>
    /// 无 时 无 分 有 秒
    /// </summary>
    public const byte TIME_FORMAT_XXO = BIT_SECOND;
    /// <summary>
    /// 有 时  无 分  无 秒
    /// </summary>
    public const byte TIME_FORMAT_OXX = BIT_HOUR;
    /// <summary>
    /// 无 时  有 分  无 秒
    /// </summary>
    public const byte TIME_FORMAT_XOX = BIT_MINUTE;
    /// <summary>
    /// 有 时  有 分  无 秒
    /// </summary>
    public const byte TIME_FORMAT_OOX = BIT_HOUR | BIT_MINUTE;
    /// <summary>
    /// 有 时 无 分  有秒
    /// </summary>
    public const byte TIME_FORMAT_OXO = BIT_HOUR | BIT_SECOND;
    /// <summary>
    /// 无 时 无 分 无 秒
    /// </summary>
    public const byte TIME_FORMAT_XXX = 0;
    // 中文倒计时格式是 XX时 XX分 XX秒
    public enum TIME_FORMAT_STYLE : byte
    {
        /// <summary>
        /// The first four styles take a duration in seconds, the date styles take seconds since the
        /// epoch, and CHAT_TIME and DAY_HOUR_MIN_CHINA take elapsed seconds.
        /// </summary>
        CHINA_COUNT_DOWN,
        CHINA_SHOW_TIME,
        ENGLISH_COUNT_DOWN,
        CHINA_MINUTE_FENZHONG,
        yyyy_MM_dd_HH_mm,
        yyyy_MM_dd, //显示年月日
        CHAT_TIME,
        DAY_HOUR_MIN_CHINA,
        str_yyyy_MM_dd_HH_mm_ss,
    }
    /// <summary>
    /// 私有化该构造方法,防止实例化
    /// </summary>
    private DateTimeUtil()
    {

    }
    /// <summary>
    /// Builds the bit mask that picks which fields GetTimeStrOld prints, e.g. 3725 s is 1 h 2 m 5
    /// s, which gives TIME_FORMAT_OOO, while 86400 s is 24 h 0 m 0 s, which gives TIME_FORMAT_OXX.
    /// </summary>
    private static byte GetTimeFormat(System.TimeSpan span)
    {
        byte format = DateTimeUtil.TIME_FORMAT_XXX;
        // The hour bit is tested on whole total hours, so a span of one day or more still sets it,
        // whereas minutes and seconds use the span's components.
        if (GetTimeSpanIntHours(span) != 0)
        {
            format |= BIT_HOUR;
        }
        if (span.Minutes != 0)
        {
            format |= BIT_MINUTE;
        }
        if (span.Seconds != 0)
        {
            format |= BIT_SECOND;
        }
        return format;
    }

    /// <summary>
    /// 获得小时的 int类型
    /// </summary>
    /// <returns>The span int hours.</returns>
    /// <param name="span">Span.</param>
    private static int GetTimeSpanIntHours(System.TimeSpan span)
    {
        // Floors TotalHours so that days fold into hours: 1 day 2 hours 30 minutes gives 26, and
        // -0.5 hours floors to -1.
        return System.Convert.ToInt32(System.Math.Floor(span.TotalHours));
    }

    /// <summary>
    /// 旧格式的转换方法
    /// </summary>
    /// <param name="span">Span.</param>
    /// <param name="style">Style.</param>
    public static string GetTimeStrOld(System.TimeSpan span, TIME_FORMAT_STYLE style)
    {
        // The mask is computed before the style switch, and every nested switch covers all eight
        // mask values for that style except CHINA_COUNT_DOWN, which leaves XOX and the hour cases
        // as listed.
        byte timeFormat = GetTimeFormat(span);
        System.Text.StringBuilder sb = new System.Text.StringBuilder(20);
        switch (style)
        {
            case TIME_FORMAT_STYLE.CHINA_MINUTE_FENZHONG:
                // Minutes use the "cm" key in this style, unlike the "m" key in the other styles;
                // OXO falls into the full case, so a zero minutes field is still printed.
                switch (timeFormat)
                {
                    case TIME_FORMAT_OXO:
                    case TIME_FORMAT_OOO:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.h"), GetTimeSpanIntHours(span));
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.cm"), span.Minutes);
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.s"), span.Seconds);
                        break;
                    case TIME_FORMAT_OXX:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.h"), GetTimeSpanIntHours(span));
                        break;

                    case TIME_FORMAT_XOO:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.cm"), span.Minutes);
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.s"), span.Seconds);
                        break;
                    // A zero span still prints its seconds field, so the result is never empty.
                    case TIME_FORMAT_XXX:
                    case TIME_FORMAT_XXO:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.s"), span.Seconds);
                        break;
                    case TIME_FORMAT_XOX:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.cm"), span.Minutes);
                        break;
                    case TIME_FORMAT_OOX:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.h"), GetTimeSpanIntHours(span));
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.cm"), span.Minutes);
                        break;
                }
                break;
            case TIME_FORMAT_STYLE.CHINA_COUNT_DOWN:
                // A countdown shows every lower field once a higher one is present, e.g. 2 h 0 m 0
                // s prints hours, minutes and seconds.
                switch (timeFormat)
                {
                    //拼接成XX时XX分XX秒倒计时
                    case TIME_FORMAT_OOO:
                    case TIME_FORMAT_OOX:
                    case TIME_FORMAT_OXO:
                    case TIME_FORMAT_OXX:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.h"), GetTimeSpanIntHours(span));
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.m"), span.Minutes);
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.s"), span.Seconds);
                        break;
                    case TIME_FORMAT_XOO:
                    case TIME_FORMAT_XOX:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.m"), span.Minutes);
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.s"), span.Seconds);
                        break;
                    case TIME_FORMAT_XXO:
                    case TIME_FORMAT_XXX:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.s"), span.Seconds);
                        break;
                }
                break;
            // Zero trailing fields are dropped here (2 h 0 m 0 s prints only hours), but OXO still
            // prints the zero minutes.
            case TIME_FORMAT_STYLE.CHINA_SHOW_TIME:
                switch (timeFormat)
                {
                    case TIME_FORMAT_OOO:
                    case TIME_FORMAT_OXO:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.h"), GetTimeSpanIntHours(span));
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.m"), span.Minutes);
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.s"), span.Seconds);
                        break;
                    case TIME_FORMAT_OXX:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.h"), GetTimeSpanIntHours(span));
                        break;
                    case TIME_FORMAT_XOO:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.m"), span.Minutes);
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.s"), span.Seconds);
                        break;
                    case TIME_FORMAT_XXX:
                    case TIME_FORMAT_XXO:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.s"), span.Seconds);
                        break;
                    case TIME_FORMAT_XOX:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.m"), span.Minutes);
                        break;
                    case TIME_FORMAT_OOX:
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.h"), GetTimeSpanIntHours(span));
                        sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.m"), span.Minutes);
                        break;
                }
                break;
            case TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN:
                // Hours, minutes and seconds are passed as the first, second and third arguments
                // to a single format string.
                sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.english.countdown"), GetTimeSpanIntHours(span), span.Minutes, span.Seconds);
                break;
            default:
                // Reached for the date, chat and day styles, which only GetTimeStr handles.
                throw new System.ArgumentOutOfRangeException("NO TIME_FORMAT_STYLE!");
        }
        return sb.ToString();
    }
    /// <summary>
    /// 从服务器秒单位格式 转换为C#微秒 (单位是10000000L)
    /// </summary>
    /// <param name="serverTime">Server time.</param>
    /// <param name="style">指定输出格式</param>
    public static string GetTimeStr(long serverTime, TIME_FORMAT_STYLE style)
    {
        // Routes by style: the duration styles go through a TimeSpan to GetTimeStrOld, the date
        // styles build a DateTime from epoch seconds, and the rest use the seconds-based helpers.
        switch (style)
        {
            case TIME_FORMAT_STYLE.CHINA_COUNT_DOWN:
            case TIME_FORMAT_STYLE.CHINA_SHOW_TIME:
            case TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN:
            case TIME_FORMAT_STYLE.CHINA_MINUTE_FENZHONG:
                // serverTime is taken as seconds and converted to 100-ns ticks, e.g. 90 gives
                // 900000000 ticks, or 1 m 30 s.
                System.TimeSpan span = System.TimeSpan.FromTicks(ConvertSecondsToMicrosecond(serverTime));
                return DateTimeUtil.GetTimeStrOld(span, style);
            case TIME_FORMAT_STYLE.yyyy_MM_dd_HH_mm:
                // An input of 0 yields ticks 621356256000000000, which formats as "1970-01-01
                // 08:00", so the output reads eight hours ahead of the epoch seconds.
                System.DateTime cur = new System.DateTime(DateTimeUtil.JavaTimeToCSharpTime(serverTime), System.DateTimeKind.Utc);
                return cur.ToString(DateTimeUtil.str_yyyy_MM_dd_HH_mm);
            case TIME_FORMAT_STYLE.yyyy_MM_dd:
                System.DateTime cur2 = new System.DateTime(DateTimeUtil.JavaTimeToCSharpTime(serverTime), System.DateTimeKind.Utc);
                return cur2.ToString(DateTimeUtil.str_yyyy_MM_dd);
            case TIME_FORMAT_STYLE.CHAT_TIME:
                return GetChatTime(serverTime);
            case TIME_FORMAT_STYLE.DAY_HOUR_MIN_CHINA:
                return DateTimeUtil.GetDayHourMinTime(serverTime);
            case TIME_FORMAT_STYLE.str_yyyy_MM_dd_HH_mm_ss:
                System.DateTime curs = new System.DateTime(DateTimeUtil.JavaTimeToCSharpTime(serverTime), System.DateTimeKind.Utc);
                return curs.ToString(DateTimeUtil.str_yyyy_MM_dd_HH_mm_ss);
            default:
                throw new System.ArgumentException("GetTimeStr : no style with : " + style);
        }
    }

    /// <summary>
    /// Formats elapsed seconds as days, hours and minutes; seconds are discarded and negative input
    /// counts as zero.
    /// </summary>
    private static string GetDayHourMinTime(long serverTime)
    {
        if (serverTime < 0)
        {
            serverTime = 0;
        }
        long leftTime = serverTime;
        long hours = leftTime / 3600;
        long days = hours / 24;
        // Removes the whole days from the hour count: 93784 s gives 26 total hours, 1 day, and 26
        // - 24 = 2 hours.
        hours = (long)(leftTime / 3600) - (days * 24);
        // Minutes within the hour: 93784 / 60 = 1563, and 1563 % 60 = 3.
        long minutes = (long)(leftTime / 60) % 60;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        byte timeFormat = DateTimeUtil.TIME_FORMAT_XXX;
        // Here the hour bit stands for days, the minute bit for hours and the second bit for
        // minutes, so the TIME_FORMAT constants map onto day/hour/minute.
        if (days != 0)
        {
            timeFormat |= BIT_HOUR;
        }
        if (hours != 0)
        {
            timeFormat |= BIT_MINUTE;
        }
        if (minutes != 0)
        {
            timeFormat |= BIT_SECOND;
        }
        switch (timeFormat)
        {
            case TIME_FORMAT_OXO:
            case TIME_FORMAT_OOO:
                sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.d"), days);
                sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.h"), hours);
                sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.m"), minutes);
                break;
            case TIME_FORMAT_OXX:
                sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.d"), days);
                break;
            case TIME_FORMAT_XOO:
                sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.h"), hours);
                sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.m"), minutes);
                break;
            // Under one minute, this prints a zero minutes field rather than an empty string.
            case TIME_FORMAT_XXX:
            case TIME_FORMAT_XXO:
                sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.m"), minutes);
                break;
            case TIME_FORMAT_XOX:
                sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.h"), hours);
                break;
            case TIME_FORMAT_OOX:
                sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.d"), days);
                sb.AppendFormat(I18NManager.Instance.GetProp("common.time.format.h"), hours);
                break;
        }
        return sb.ToString();
    }

    /// <summary>
    /// Turns elapsed seconds into a coarse chat age: minutes below one hour, whole hours from 1 to
    /// 24, and a fixed day text above 24 hours.
    /// </summary>
    private static string GetChatTime(long sendTime)
    {
        if (sendTime < 0)
        {
            sendTime = 0;
        }
        string value;
        long hours = (long)(sendTime / 3600);
        // 0 to 3599 s prints minutes, 0 to 59; for example 150 s prints 2.
        if (hours == 0)
        {
            long minutes = (long)(sendTime / 60);
            value = string.Format(I18NManager.Instance.GetProp("chat.time.minute"), minutes);
        }
        else if (hours > 24)
        {
            // Only more than 24 whole hours gives this text: 86400 s (24 h) still prints hours,
            // while 90000 s (25 h) prints this.
            value = I18NManager.Instance.GetProp("chat.time.day");
        }
        else
        {
            value = string.Format(I18NManager.Instance.GetProp("chat.time.hour"), hours);
        }
        return value;
    }

    /// <summary>
    /// 将秒转换为C#本身的精度
    /// </summary>
    /// <returns>The seconds to microsecond.</returns>
    /// <param name="serverTime">Server time.</param>
    private static long ConvertSecondsToMicrosecond(long serverTime)
    {
        // Despite the name, this returns 100-ns ticks, 10,000,000 per second, which is the unit
        // TimeSpan.FromTicks and DateTime expect.
        return serverTime * System.TimeSpan.TicksPerSecond;
    }
    /// <summary>
    /// 将Java时间转化成C#时间
    /// </summary>
    /// <returns>The time to C sharp time.</returns>
    /// <param name="javaTime">Java time.</param>
    public static long JavaTimeToCSharpTime(long javaTime)
    {
        // Adds the tick count of 1970-01-01 08:00 to the converted seconds, so the result is an
        // absolute DateTime tick value ready for the DateTime constructor.
        return DateTimeUtil.ConvertSecondsToMicrosecond(javaTime) + DateTimeUtil.STANDARD_JAVA_UTC_TIME_TICKS;
    }
    /// <summary>
    /// 将客户端的时间转成服务器端的时间
    /// </summary>
    public static long ClientTimeToServerTime(double time)
    {
        // Convert.ToInt64 rounds to the nearest whole number with halves to even before scaling,
        // e.g. 1.6 gives 2000 and 2.5 gives 2000.
        return System.Convert.ToInt64(time) * 1000;
    }

}
