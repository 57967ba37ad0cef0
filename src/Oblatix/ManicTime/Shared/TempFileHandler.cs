using System.IO;

namespace Oblatix.ManicTime.Shared
{
    public class TempFileHandler
    {
        /// <summary>
        /// The same input always gives the same name, so a file left over by an earlier run can be
        /// found and replaced: "ActivityStash.db" and "C:\Data\ActivityStash.db" both give
        /// "ActivityStash.tmp".
        /// </summary>
        public string GetTempFileName(string fileName)
        {
            return Path.GetFileNameWithoutExtension(fileName) + ".tmp";
        }
    }
}
