/*
 * Holds the answer to an archive erase request as a list of pairs, each a Guid with a success
 * flag. NoAnswer leaves that list null.
 */
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public class ArchiveDataEraseResult : Result
    {
        public ArchiveDataEraseResult(bool commandSent, bool answerReceived, List<Tuple<Guid, bool>> listOfCommandSuccededResult)
            : base(commandSent, answerReceived)
        {
            ListOfCommandSuccededResult = listOfCommandSuccededResult;
        }

        public List<Tuple<Guid, bool>> ListOfCommandSuccededResult { get; private set; }

        public static ArchiveDataEraseResult FromAnswer(List<Tuple<Guid, bool>> listOfCommandSuccededResult)
        {
            return new ArchiveDataEraseResult(true, true, listOfCommandSuccededResult);
        }

        public static ArchiveDataEraseResult NoAnswer(bool commandSent)
        {
            // No list is built when there is no answer, so callers must check
            // ListOfCommandSuccededResult for null before enumerating it.
            return new ArchiveDataEraseResult(commandSent, false, null);
        }
    }

}
