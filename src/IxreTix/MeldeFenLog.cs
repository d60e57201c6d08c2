/*
 * Keeps one text file per message category under a "File" folder in the working directory, writing
 * and reading them through static methods. Every write and read first resolves the path through
 * GetFileNameForMsgType, which creates the folder and an empty file when they are missing. Each
 * write empties the target file first, so a file only ever holds the latest message, and the read
 * methods return that content and also echo it to the console.
 */
using System;
using System.IO;


namespace IxreTix
{
    public static class MeldeFenLog
    {
        /// <summary>
        /// Maps a category to its full path and makes sure the path exists, so every writer and
        /// reader can open it directly. For example, Rec yields the working directory followed by
        /// \File\MeldeFenRecProcess.log.
        /// </summary>
        private static string GetFileNameForMsgType(MsgType type)
        {
            string fileName = "";
            switch (type)
            {
                case MsgType.Error:
                    fileName = LogFilesDir + MeldeFenErrorLogFile;
                    break;
                case MsgType.PingError:
                    fileName = LogFilesDir + MeldeFenErrorLogFile;
                    break;
                case MsgType.Exception:
                    fileName = LogFilesDir + MeldeFenErrorLogFile;
                    break;
                case MsgType.Rec:
                    fileName = LogFilesDir + MeldeFenRecLogFile;
                    break;
                case MsgType.Rec_one:
                    fileName = LogFilesDir + MeldeFenProcessoneLogFile;
                    break;
                case MsgType.Rec_two:
                    fileName = LogFilesDir + MeldeFenProcesstwoLogFile;
                    break;
                case MsgType.Grp:
                    fileName = LogFilesDir + MeldeFenGrpLogFile;
                    break;
                case MsgType.Dante:
                    fileName = LogFilesDir + MeldeFenDanteLogFile;
                    break;
                // Norm, and any value not listed above, falls through to the process log, which is
                // also the file Read returns.
                default:
                    fileName = LogFilesDir + MeldeFenProcessLogFile;
                    break;
            }

            // The folder has to exist first because File.Create throws when the directory is
            // missing.
            if (!Directory.Exists(LogFilesDir))
            {
                Directory.CreateDirectory(LogFilesDir);
            }
            // A missing file is created empty, so the read methods get an empty string instead of
            // a file-not-found exception for a category never written.
            if (!CheckFileExists(fileName))
            {
                // File.Create returns an open stream, and disposing it at once releases the handle
                // before the caller opens the file again.
                File.Create(fileName).Dispose();
            }

            return fileName;
        }

        private static bool CheckFileExists(string fileName)
        {
            return File.Exists(fileName);
        }

        /// <summary>
        /// Replaces the category's file contents with one message: the file is truncated, then
        /// opened in append mode, which now starts at offset zero. Log("ok", ...) leaves "ok\n"
        /// followed by the platform newline.
        /// </summary>
        private static void Log(string msg, MsgType type)
        {
            bool append = true;

            string toWrite = GetFileNameForMsgType(type);
            File.WriteAllText(toWrite, string.Empty);


            using (StreamWriter sw = new StreamWriter(toWrite, append))
            {
                sw.WriteLine(string.Format("{0}\n", msg));
            }

        }

        /// <summary>
        /// Same truncate-then-append steps as Log. Only the public Log_grp wrapper calls it, and
        /// always with Grp.
        /// </summary>
        private static void Log_Grp(string msg, MsgType type)
        {
            bool append = true;

            string toWrite = GetFileNameForMsgType(type);
            File.WriteAllText(toWrite, string.Empty);


            using (StreamWriter sw = new StreamWriter(toWrite, append))
            {
                sw.WriteLine(string.Format("{0}\n", msg));
            }

        }

        /// <summary>
        /// Same steps as Log, reached through RecLog with Rec.
        /// </summary>
        private static void RecSrcLog(string msg, MsgType type)
        {
            bool append = true;

            string toWrite = GetFileNameForMsgType(type);

            File.WriteAllText(toWrite, string.Empty);


            using (StreamWriter sw = new StreamWriter(toWrite, append))
            {
                sw.WriteLine(string.Format("{0}\n", msg));
            }
        }

        /// <summary>
        /// Same steps as Log, reached through DanteLog with Dante.
        /// </summary>
        private static void DanteSrcLog(string msg, MsgType type)
        {
            bool append = true;

            string toWrite = GetFileNameForMsgType(type);

            File.WriteAllText(toWrite, string.Empty);


            using (StreamWriter sw = new StreamWriter(toWrite, append))
            {
                sw.WriteLine(string.Format("{0}\n", msg));
            }
        }

        /// <summary>
        /// Returns the whole process log, the file Norm maps to, and echoes it to the console. The
        /// other Read methods follow the same pattern for their own category.
        /// </summary>
        public static string Read()
        {
            string toRead = GetFileNameForMsgType(MsgType.Norm);
            string fileContent = null;

            using (StreamReader sr = new StreamReader(toRead))
            {
                fileContent = sr.ReadToEnd();
                Console.WriteLine(fileContent);
                sr.Close();
            }

            return fileContent;
        }

        public static string ReadGrp()
        {
            string toRead = GetFileNameForMsgType(MsgType.Grp);
            string fileContent = null;

            using (StreamReader sr = new StreamReader(toRead))
            {
                fileContent = sr.ReadToEnd();
                Console.WriteLine(fileContent);
                sr.Close();
            }

            return fileContent;
        }

        public static string Read_one()
        {
            string toRead = GetFileNameForMsgType(MsgType.Rec_one);
            string fileContent = null;

            using (StreamReader sr = new StreamReader(toRead))
            {
                fileContent = sr.ReadToEnd();
                Console.WriteLine(fileContent);
                sr.Close();
            }

            return fileContent;
        }

        public static string Read_two()
        {
            string toRead = GetFileNameForMsgType(MsgType.Rec_two);
            string fileContent = null;

            using (StreamReader sr = new StreamReader(toRead))
            {
                fileContent = sr.ReadToEnd();
                Console.WriteLine(fileContent);
                sr.Close();
            }

            return fileContent;
        }

        public static string Read_Rec()
        {
            string toRead = GetFileNameForMsgType(MsgType.Rec);
            string fileContent = null;

            using (StreamReader sr = new StreamReader(toRead))
            {
                fileContent = sr.ReadToEnd();
                Console.WriteLine(fileContent);
                sr.Close();
            }

            return fileContent;
        }

        public static string Read_Dante()
        {
            string toRead = GetFileNameForMsgType(MsgType.Dante);
            string fileContent = null;

            using (StreamReader sr = new StreamReader(toRead))
            {
                fileContent = sr.ReadToEnd();
                Console.WriteLine(fileContent);
                sr.Close();
            }

            return fileContent;
        }

        /// <summary>
        /// Computed once when the class is initialized, so a later change of working directory does
        /// not move the logs. The file-name fields below start with a backslash so that plain
        /// concatenation forms a path.
        /// </summary>
        public static readonly string LogFilesDir = System.IO.Directory.GetCurrentDirectory() + @"\File";
        public static readonly string MeldeFenErrorLogFile = @"\MeldeFenErrors.log";
        public static readonly string MeldeFenExceptionLogFile = @"\MeldeFenExceptions.log";
        public static readonly string MeldeFenProcessLogFile = @"\MeldeFenProcess.log";
        public static readonly string MeldeFenProcessoneLogFile = @"\MeldeFenProcessone.log";
        public static readonly string MeldeFenProcesstwoLogFile = @"\MeldeFenProcesstwo.log";
        public static readonly string MeldeFenRecLogFile = @"\MeldeFenRecProcess.log";
        public static readonly string MeldeFenGrpLogFile = @"\MeldeFenGrpProcess.log"; 
        public static readonly string MeldeFenDanteLogFile = @"\MeldeFenDanteProcess.log";

        /// <summary>
        /// Error, PingError and Exception all map to the errors file. Norm is the first member, so
        /// it is also the enum's default value.
        /// </summary>
        public enum MsgType
        {
            Norm,
            Error,
            PingError,
            Rec,
            Rec_one,
            Rec_two,
            Grp,
            Dante,
            Exception
        }

        /// <summary>
        /// Public entry points: each forwards the message with a fixed category, so callers never
        /// pick a file directly.
        /// </summary>
        public static void Log(string msg)
        {
            Log(msg, MsgType.Norm);
        }

        public static void Log_grp(string msg)
        {
            Log_Grp(msg, MsgType.Grp);
        }

        public static void Log_one(string msg)
        {
            Log(msg, MsgType.Rec_one);
        }

        public static void Log_two(string msg)
        {
            Log(msg, MsgType.Rec_two);
        }

        public static void RecLog(string msg)
        {
            RecSrcLog(msg, MsgType.Rec);
        }

        public static void DanteLog(string msg)
        {
            DanteSrcLog(msg, MsgType.Dante);
        }

        /// <summary>
        /// LogError, LogIpPingError and LogException share the errors file, so each of their
        /// entries replaces whichever of them wrote last.
        /// </summary>
        public static void LogError(string moduleName, string msg)
        {
            Log(msg, MsgType.Error);
        }
        public static void LogIpPingError(string moduleName, string msg)
        {
            Log(msg, MsgType.PingError);
        }

        public static void LogException(string moduleName, string msg)
        {
            Log(msg, MsgType.Exception);
        }
    }
}
