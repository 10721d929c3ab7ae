/*
 * Describes the stream constraints reported in a command answer: supported encodings, three
 * resolution bounds and a recommended frame rate. FromAnswer receives the encodings as a bit mask
 * and turns it into an array of encoding names by testing each member of a protected flag enum.
 * NoAnswer fills in empty encodings, zero-sized resolutions and zero fps, so no property is left
 * null.
 */
using System;
using System.Linq;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// A width and height pair. The constructor is internal, so only SDK code creates instances.
    /// </summary>
    public class EvaPerimeterStreamResolution
    {
        public uint Width { get; internal set; }
        public uint Height { get; internal set; }

        internal EvaPerimeterStreamResolution(uint width, uint height)
        {
            this.Width = width;
            this.Height = height;
        }
    }

    public class EvaPerimeterStreamConstraintsResult : CommandResult
    {
        public string[] SupportedEncodings { get; private set; }

        public EvaPerimeterStreamResolution OptimalResolutionMin { get; private set; }
        public EvaPerimeterStreamResolution OptimalResolutionMax { get; private set; }
        public EvaPerimeterStreamResolution LowResolutionMin { get; private set; }

        public uint RecommendedFps { get; private set; }

        /// <summary>
        /// Each encoding occupies one bit, so a single mask can combine several of them.
        /// </summary>
        [Flags]
        protected enum EvaPerimeterStreamEncoding : ulong
        {
            MJPG = 0x00000001,
            H264 = 0x00000002,
            H265 = 0x00000004
        };

        protected EvaPerimeterStreamConstraintsResult(bool commandSent, bool answerReceived, bool commandSucceeded, string[] supportedEncodings, EvaPerimeterStreamResolution optimalResolutionMin, EvaPerimeterStreamResolution optimalResolutionMax, EvaPerimeterStreamResolution lowResolutionMin, uint recommendedFps)
        : base(commandSent, answerReceived, commandSucceeded)
        {
            this.SupportedEncodings = supportedEncodings;
            this.OptimalResolutionMin = optimalResolutionMin;
            this.OptimalResolutionMax = optimalResolutionMax;
            this.LowResolutionMin = lowResolutionMin;
            this.RecommendedFps = recommendedFps;
        }

        public static EvaPerimeterStreamConstraintsResult FromAnswer(
            bool commandSucceeded,
            ulong supportedEncodings,
            EvaPerimeterStreamResolution optimalResolutionMin,
            EvaPerimeterStreamResolution optimalResolutionMax,
            EvaPerimeterStreamResolution lowResolutionMin,
            uint recommendedFps)
        {

            // The cast keeps every bit, including bits with no named member; the filter below
            // ignores those bits.
            EvaPerimeterStreamEncoding supportedEncodingsEnum = (EvaPerimeterStreamEncoding)supportedEncodings;

            // Enum.GetValues yields MJPG, H264 and H265, and a value is kept when all its bits are
            // set in the mask. For example, mask 0x5 keeps MJPG and H265, giving ["MJPG", "H265"],
            // while mask 0 gives an empty array.
            string[] supportedEncodingsString = Enum.GetValues(typeof(EvaPerimeterStreamEncoding)).Cast<EvaPerimeterStreamEncoding>().Where(value =>
            {
                return (supportedEncodingsEnum & value) == value;
            }).Select(value => value.ToString()).ToArray();

            return new EvaPerimeterStreamConstraintsResult(
                true,
                true,
                commandSucceeded,
                supportedEncodingsString,
                optimalResolutionMin,
                optimalResolutionMax,
                lowResolutionMin,
                recommendedFps);
        }
        public static EvaPerimeterStreamConstraintsResult NoAnswer (bool commandSent)
        {
            // No answer gives an empty encodings array, three 0×0 resolutions and 0 fps.
            return new EvaPerimeterStreamConstraintsResult(commandSent, false, false, new string[0], 
                new EvaPerimeterStreamResolution(0,0), 
                new EvaPerimeterStreamResolution(0, 0),
                new EvaPerimeterStreamResolution(0, 0), 
                0);
        }
    }
}
