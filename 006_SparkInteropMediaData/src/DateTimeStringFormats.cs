namespace Spark.Interop.MediaData
{
    /// <summary>
    /// The DateTimeStringFormats enumerator.
    /// </summary>
    public enum DateTimeStringFormats
    {
        /// <summary>
        /// The 'IT_DATE' value type.
        /// </summary>
        IT_DATE,

        /// <summary>
        /// The 'EN_DATE' value type.
        /// </summary>
        EN_DATE,

        /// <summary>
        /// The 'TIME_SEC' value type.
        /// </summary>
        TIME_SEC,

        /// <summary>
        /// The 'TIME_AMPM' value type.
        /// </summary>
        TIME_AMPM,

        /// <summary>
        /// The 'IT_DATE_TIME' value type.
        /// </summary>
        IT_DATE_TIME,

        /// <summary>
        /// The 'ENG_DATE_TIME_AMPM' value type.
        /// </summary>
        ENG_DATE_TIME_AMPM,

        /// <summary>
        /// The 'IT_DATE_TIME_SEC' value type.
        /// </summary>
        IT_DATE_TIME_SEC,

        /// <summary>
        /// The 'ENG_DATE_TIME_SEC' value type.
        /// </summary>
        ENG_DATE_TIME_SEC,

        /// <summary>
        /// The 'IT_DATE_TIME_SEC_UTC' value type.
        /// </summary>
        IT_DATE_TIME_SEC_UTC,

        /// <summary>
        /// The 'ENG_DATE_TIME_SEC_UTC' value type.
        /// </summary>
        ENG_DATE_TIME_SEC_UTC,

        /// <summary>
        /// The 'TIME_MILLISECONDS_FULL' value type.
        /// </summary>
        TIME_MILLISECONDS_FULL,

        /// <summary>
        /// The 'TIME_MILLISECONDS' value type.
        /// </summary>
        TIME_MILLISECONDS,

        /// <summary>
        /// The 'ENG_MILLISECONDS_FULL' value type.
        /// </summary>
        ENG_MILLISECONDS_FULL,

        /// <summary>
        /// The 'ENG_MILLISECONDS' value type.
        /// </summary>
        ENG_MILLISECONDS,

        /// <summary>
        /// The 'ENG_YEAR_MILLISECONDS_FULL' value type.
        /// </summary>
        ENG_YEAR_MILLISECONDS_FULL,

        /// <summary>
        /// The 'ENG_YEAR_MILLISECONDS' value type.
        /// </summary>
        ENG_YEAR_MILLISECONDS,

        /// <summary>
        /// The 'IT_MILLISECONDS_FULL' value type.
        /// </summary>
        IT_MILLISECONDS_FULL,

        /// <summary>
        /// The 'IT_MILLISECONDS' value type.
        /// </summary>
        IT_MILLISECONDS,

        /// <summary>
        /// The 'IT_YEAR_MILLISECONDS_FULL' value type.
        /// </summary>
        IT_YEAR_MILLISECONDS_FULL,

        /// <summary>
        /// The 'IT_YEAR_MILLISECONDS' value type.
        /// </summary>
        IT_YEAR_MILLISECONDS
    }
}
