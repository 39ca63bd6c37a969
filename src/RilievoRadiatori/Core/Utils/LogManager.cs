/*
 * Appends timestamped lines to rotating text logs in the application's per-user isolated storage.
 * AddRow scans existing files matching the prefix and extension, takes the highest number as the
 * current file, deletes all but the two highest-numbered files, and moves to the next number once
 * the current file passes 8 KB. GetFileLength supplies the size check and opens a store itself
 * when given null. Both methods catch every exception, so a logging failure never propagates to
 * the caller.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

namespace RilievoRadiatori.Core.Utils
{
    class LogManager
    {
        public const string logFilePrefix = "Report";
        public const string logFileExtension = "txt";
        /// <summary>
        /// The filter matches names such as Report3.txt, while AddRow builds names from the prefix,
        /// a number and the extension constant.
        /// </summary>
        public const string logFileFilter = logFilePrefix + "*.txt";

        public static void AddRow(string rowText)
        {
          try
          {
              // Used when no numbered log exists yet, so the first file written is Report1.txt.
              int fileNr = 1;

	            using IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();

	            if (isoStore != null)
	            {
	                string[] logFiles = isoStore.GetFileNames(LogManager.logFileFilter);

                    // read the last file

                    if (logFiles != null && logFiles.Length > 0)
                    {
                        List<int> fileNumbers = new List<int>();

                        for (int i = 0; i < logFiles.Length; i++)
                        {
  	                        // Removing the extension leaves only the number after the prefix, e.g.
  	                        // "Report12.txt" becomes "Report12", which parses to 12.
  	                        logFiles[i] = Path.GetFileNameWithoutExtension(logFiles[i]);

                            if (logFiles[i].Length > LogManager.logFilePrefix.Length)
	                        {
                                int nr = 0;

                                Int32.TryParse(logFiles[i].Substring(LogManager.logFilePrefix.Length), out nr);

                                // TryParse leaves 0 when parsing fails, so names with a
                                // non-numeric suffix are skipped the same way as a literal 0.
                                if (nr != 0)
	                            {
                                    fileNumbers.Add(nr);
	        	                }
	                        }
	                    } // end for

                        if (fileNumbers.Count > 0)
                        {
                           fileNumbers.Sort();

                           // After sorting ascending, the last entry is the highest number, which
                           // is the file to append to.
                           fileNr = fileNumbers[fileNumbers.Count - 1];

                           // cancella i log più vecchi
                           if (fileNumbers.Count > 2)
                           {
                              // Deletes the lowest numbers and keeps the two highest; with files
                              // 1, 2, 3 and 4, files 1 and 2 are removed. Deletion runs before the
                              // size check, so after a rollover three files can exist until the
                              // next call.
                              for (int i = 0; i < fileNumbers.Count - 2; i++)
                              {
                                 isoStore.DeleteFile(LogManager.logFilePrefix + fileNumbers[i] + "." + LogManager.logFileExtension);
                              }
                           }
                        }
                    }

                    string fileName = LogManager.logFilePrefix + fileNr + "." + LogManager.logFileExtension;

                    // limit de 8 kB
                    if (LogManager.GetFileLength(isoStore, fileName) > 1024 * 8)
                    {
                       // Moves forward by exactly one, e.g. Report4.txt at 9000 bytes sends the
                       // row to Report5.txt. The size is checked before writing, so a file can end
                       // up past 8 KB by its last row.
                       fileNr++;
                       fileName = LogManager.logFilePrefix + fileNr + "." + LogManager.logFileExtension;
                    }


                    using IsolatedStorageFileStream isoStream = isoStore.OpenFile(fileName, FileMode.Append, FileAccess.Write);
	                 
                    if (isoStream != null)
	                {
                           if (isoStream.CanWrite)
	                       {
  	                            // Each row is the short date, the long time, " - ", the text and a
  	                            // newline, formatted with the current culture and encoded as
  	                            // UTF-8.
  	                            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " - " + rowText + Environment.NewLine);
	                            isoStream.Write(bytes, 0, bytes.Length);
	                       }
                           isoStream.Close();
	                }

 	                isoStore.Close();
	            }
	            
          }
          catch (Exception ex)
          {
          }
        }

        /// <summary>
        /// Returns 0 when the file is missing or any error occurs, and AddRow treats 0 as under the
        /// size limit.
        /// </summary>
        private static Int64 GetFileLength(IsolatedStorageFile storage, string fileName)
        {
            long fileLength = 0;

            try
            {
                 if (storage == null)
                    {
                        storage = IsolatedStorageFile.GetUserStoreForApplication();
                    }
                 if (storage != null)
                    {
                        if (storage.FileExists(fileName))
                        {
                            IsolatedStorageFileStream fs = storage.OpenFile(fileName, FileMode.Open, FileAccess.Read);
                            if (fs != null)
                            {
                                fileLength = fs.Length;
                                fs.Close();
                            }
                        }
                     }

            }
            catch (Exception ex)
            {

            }

            return fileLength;
        }


        /// <summary>
        /// Passes a null store, so the other overload opens the user store for the application
        /// itself.
        /// </summary>
        private static Int64 GetFileLength(string fileName)
        {
            return GetFileLength(null, fileName);
        }        

    }
}
