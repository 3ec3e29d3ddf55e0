using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Ralleza.Windows.ApiModels;
using Ralleza.Windows.ApiModels.V2;
using Ralleza.Windows.Enums;
using Newtonsoft.Json;

namespace Ralleza.Windows.Core.Services
{
    /// <summary>
    /// Static class for every on-disk read and write: folders, XML and JSON period files,
    /// screenshots, per-application times and the log file.
    /// </summary>
    public static class RallezaIo
    {
        /// <summary>
        /// These folders are fixed when the class is first touched, and each one calls
        /// GetApplicationPath, which creates the root folder if it is missing.
        /// </summary>
        public static readonly string PeriodsPath = Path.Combine(GetApplicationPath(), "Periods");

        public static readonly string ScreenshotsPath = Path.Combine(GetApplicationPath(), "Screenshots");

        public static readonly string LastScreenshotPath = Path.Combine(GetApplicationPath(), "LastScreenshot");

        public static readonly string ApplicationTimePath = Path.Combine(GetApplicationPath(), "ApplicationTime");

        public static readonly string NotesPath = Path.Combine(GetApplicationPath(), "Notes");

        /// <summary>
        /// The folder name is "Garroza" followed by the NamePrefix app setting. If that setting is
        /// missing, the interpolation adds nothing. This version does not trim '/', unlike
        /// BaseIoService.
        /// </summary>
        public static string GetApplicationPath()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string appConfigNamePrefix = ConfigurationManager.AppSettings["NamePrefix"];
            string applicationFolder = Path.Combine(folder, $"Garroza{appConfigNamePrefix}");
            if (!Directory.Exists(applicationFolder))
                Directory.CreateDirectory(applicationFolder);
            return applicationFolder;
        }

        /// <summary>
        /// An empty fileName gives back the folder path itself. CreateDir relies on this to create
        /// the folder.
        /// </summary>
        public static string GetPeriodPath(string fileName = "")
        {
            if (!Directory.Exists(PeriodsPath))
            {
                Directory.CreateDirectory(PeriodsPath);
            }
            return Path.Combine(PeriodsPath, fileName);
        }

        public static string GetScreenShotPath(string fileName = "")
        {
            if (!Directory.Exists(ScreenshotsPath))
            {
                Directory.CreateDirectory(ScreenshotsPath);
            }
            return Path.Combine(ScreenshotsPath, fileName);
        }

        public static string GetLastScreenshotPath(string fileName = "")
        {
            if (!Directory.Exists(LastScreenshotPath))
            {
                Directory.CreateDirectory(LastScreenshotPath);
            }
            return Path.Combine(LastScreenshotPath, fileName);
        }


        /// <summary>
        /// Path.Combine drops path when dir is already rooted. Callers pass ApplicationTimePath,
        /// which is absolute, so the result is that folder.
        /// </summary>
        public static string GetPath(string path, string dir, string fileName = "")
        {
            string dirFullPath = Path.Combine(path, dir);
            if (!Directory.Exists(dirFullPath))
                Directory.CreateDirectory(dirFullPath);
            return Path.Combine(dirFullPath, fileName);
        }

        public static string GetProjectInfoPath()
        {
            return Path.Combine(GetApplicationPath(), "ProjectInfo.xml");
        }

        [Obsolete]
        public static void SaveImage(Dictionary<string, byte[]> data)
        {
            foreach (KeyValuePair<string, byte[]> pair in data)
            {  
                SaveLog(GetScreenShotPath(pair.Key), LogErrorTypes.Info);

                using (Image resultScreen = Image.FromStream(new MemoryStream(pair.Value)))
                {
                    resultScreen.Save(GetScreenShotPath(pair.Key), ImageFormat.Jpeg);
                }
            }
        }

        /// <summary>
        /// Reads every file starting with "scr", keyed by file name. An error stops the loop and
        /// returns only the entries read so far.
        /// </summary>
        public static Dictionary<string, byte[]> GetScreenshotsBytes()
        {
            string[] allFiles = Directory.GetFiles(GetScreenShotPath(), "scr*");
            var dataImage = new Dictionary<string, byte[]>();
            try
            {
                foreach (var imgPath in allFiles)
                {
                    if (imgPath != null && !dataImage.ContainsKey(Path.GetFileName(imgPath)))
                        dataImage.Add(Path.GetFileName(imgPath), File.ReadAllBytes(imgPath));
                }
            }
            catch(Exception x)
            {
                SaveLog($"Can't get screenshot bytes ({x.Message})", LogErrorTypes.Error);
            }
            return dataImage;
        }

        /// <summary>
        /// Returns an empty array, never null, when the file is missing or cannot be read.
        /// </summary>
        public static byte[] GetImageBytes(string filename)
        {
            string processImagePath = GetScreenShotPath(filename);

            byte[] data = new byte[0];
            if (File.Exists(processImagePath))
            {
                try
                {
                    data = File.ReadAllBytes(processImagePath);
                }
                catch (Exception x)
                {
                    SaveLog($"Can't get image bytes ({x.Message})", LogErrorTypes.Error);
                }
            }

            return data;
        }


        /// <summary>
        /// Logging never throws. A failed append is swallowed, so a bad disk cannot crash callers.
        /// </summary>
        public static void SaveLog(string str, LogErrorTypes logErrorType = LogErrorTypes.Info)
        {
            string logPaths = Path.Combine(GetApplicationPath(), "log.txt");

            try
            {
                File.AppendAllText(logPaths, $"[{DateTimeOffset.Now}] - [{logErrorType}] - {str}\n");
            }
            catch (Exception)
            { }
        }

        [Obsolete]
        public static List<Period> GetLogedPeriods()
        {
            var periodListPath = GetPeriodPath("Log_Periods.xml");
            var periods = new List<Period>();

            var listIds = DeserializeXml(periodListPath, typeof(List<string>)) as List<string>;

            if (listIds != null && listIds.Any())
            {
                foreach (var id in listIds)
                {
                    var period = DeserializeXml(GetPeriodPath(id), typeof(Period)) as Period;
                    if (period != null)
                    {
                        periods.Add(period);
                    }
                }
            }

            return periods;
        }


        [Obsolete]
        public static void SaveLogPeriod(Period data, List<ImageDetail> imgs, Dictionary<DateTime, string> act, Dictionary<DateTime, List<ApplicationTime>> appTimes, List<Note> notes)
        {
            CheckLogPeriod(data);

            string periodsPath = GetPeriodPath(data.id.ToString());

            var period = DeserializeXml(periodsPath, typeof(Period)) as Period;

            if (period != null)
            {
                period.DateEnd = data.DateEnd;
                period.DateIntervalStart = data.DateIntervalStart;
                
                foreach (var img in imgs)
                {
                    // Only the file name and date are kept. Base64Data is emptied so image bytes
                    // never go into the XML.
                    period.Images.Add(new ImageDetail { Date = img.Date, FileName = img.FileName, Base64Data = string.Empty});
                }

                foreach (var activity in act)
                {
                    period.Activitys.Add(new Activity { Date = activity.Key, Data = activity.Value});
                }

                foreach (var PerAppTimes in appTimes)
                {
                    foreach (var appTime in PerAppTimes.Value)
                    {
                        period.ApplicationTimes.Add(new ApplicationTime
                        {
                            ApplicationName = appTime.ApplicationName,
                            Date = appTime.Date,
                            DurationView = appTime.DurationView
                        });
                    }
                }
                
                foreach (var note in notes)
                {
                    period.Notes.Add(new Note { Id = note.Id, Message = note.Message, DateTime = note.DateTime, ProjectId = note.ProjectId});
                }

                SerializeXml(periodsPath, period, typeof(Period));
            }
        }

        [Obsolete]
        public static void ClearLogPeriod(Period data)
        {
            CheckLogPeriod(data);

            string periodsPath = GetPeriodPath(data.id.ToString());

            var period = DeserializeXml(periodsPath, typeof(Period)) as Period;

            if (period != null)
            {
                period.Images.Clear();
                period.Activitys.Clear();
                SerializeXml(periodsPath, period, typeof(Period));
            }
        }

        [Obsolete]
        private static void CheckLogPeriod(Period data)
        {
            string pathPeriod = "";
            var listIds = new List<string>();

            var periodListPath = GetPeriodPath("Log_Periods.xml");

            if (File.Exists(periodListPath))
            {
                var temp = DeserializeXml(periodListPath, typeof(List<string>)) as List<string>;
                if (temp != null)
                {
                    listIds = temp;

                    if (listIds.Any())
                    {
                        pathPeriod = listIds.Find(x => x == data.id.ToString());
                    }
                }
            }

            var id = data.id.ToString();

            if (String.IsNullOrEmpty(pathPeriod))
            {
                listIds.Add(id);
                SerializeXml(periodListPath, listIds, typeof(List<string>));

                var periodsPath = GetPeriodPath(id);
                SerializeXml(periodsPath, data, typeof(Period));
            }
        }

        /// <summary>
        /// Removes all period files and screenshots, then project data through ProjectService.
        /// </summary>
        public static void ClearData()
        {
            DeleteOldPeriods();
            DeleteScreenshots();
            ProjectService.Delete();
        }

        public static void CreateDir()
        {
            GetPeriodPath();
            GetScreenShotPath();
            GetLastScreenshotPath();
        }

        [Obsolete]
        public static void DeleteProjectsInfo()
        {
            if (File.Exists(GetProjectInfoPath()))
            {
                try
                {
                    File.Delete(GetProjectInfoPath());
                }
                catch (Exception x)
                {
                    SaveLog($"Can't delete project info path ({x.Message})", LogErrorTypes.Error);
                }
            }
        }

        /// <summary>
        /// A null list deletes every screenshot. Otherwise a file is deleted when its full path
        /// contains any listed name as a substring.
        /// </summary>
        public static void DeleteScreenshots(List<string> uploadedScreenshots = null)
        {
            // Attributes are reset first so read-only files can be deleted.
            if (Directory.Exists(ScreenshotsPath))
            {
                string[] AllScreenshots = Directory.GetFiles(ScreenshotsPath, "scr*.jpg");
                foreach (var item in AllScreenshots)
                {
                    if (uploadedScreenshots == null || uploadedScreenshots.Any(t => item.Contains(t)))
                    {
                        try
                        {
                            File.SetAttributes(item, FileAttributes.Normal);
                            File.Delete(item);
                        }
                        catch (Exception x)
                        {
                            SaveLog($"Can't delete screenshots ({x.Message})", LogErrorTypes.Error);
                        }
                    }  
                }
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when the folder is missing or listing it fails.
        /// </summary>
        public static List<string> GetScreenshotPaths()
        {
            List<string> screenshotFilesList = null;

            if (Directory.Exists(ScreenshotsPath))
            {
                try
                {
                    screenshotFilesList = Directory.GetFiles(ScreenshotsPath, "scr*.jpg").ToList();
                }
                catch (Exception)
                { }
            }

            return screenshotFilesList;
        }

        public static void DeleteOldPeriods()
        {
            // Deletes every file in the folder, including Log_Periods.xml and the V2 JSON files.
            string[] allPeriodFiles = Directory.GetFiles(PeriodsPath, "*");

            foreach (var item in allPeriodFiles)
            {
                try
                {
                    File.SetAttributes(item, FileAttributes.Normal);
                    File.Delete(item);
                }
                catch (Exception x)
                {
                    SaveLog($"Can't delete old periods ({x.Message})", LogErrorTypes.Error);
                }
            }
        }

        /// <summary>
        /// Tries at most twice. XmlWriter.Create truncates the file, so a failed attempt can leave
        /// a partial file behind.
        /// </summary>
        public static void SerializeXml(string path, object obj, Type type)
        {
            var retry = 2;
            while (retry > 0)
            {
                XmlWriter writer = null;
                try
                {
                    writer = XmlWriter.Create(path);
                    var serializer = new XmlSerializer(type);
                    serializer.Serialize(writer, obj);
                    writer.Flush();
                    retry = 0;
                }
                catch (Exception x)
                {
                    SaveLog($"Can't serialize xml ({x.Message})", LogErrorTypes.Error);
                    retry--;
                }
                finally
                {
                    writer?.Close();
                }
            }
        }

        /// <summary>
        /// Returns null when the file is missing or both attempts fail. A missing file uses up a
        /// retry without logging.
        /// </summary>
        public static object DeserializeXml(string path, Type type)
        {
            var retry = 2;
            object obj = null;
            while (retry > 0)
            {
                XmlReader reader = null;
                try
                {
                    if (File.Exists(path))
                    {
                        reader = XmlReader.Create(path);
                        var serializer = new XmlSerializer(type);
                        obj = serializer.Deserialize(reader);
                        retry = 0;
                    }
                    else
                    {
                        retry--;
                    }
                }
                catch (Exception x)
                {
                    SaveLog($"Can't deserialize xml ({x.Message})", LogErrorTypes.Error);
                    retry--;
                }
                finally
                {
                    reader?.Close();
                }
            }

            return obj;
        }
    
        /// <summary>
        /// Creates the JSON file on first call. Later calls append images and activities and
        /// overwrite the end date and duration.
        /// </summary>
        public static void SaveLogPeriodV2(PeriodV2 data, List<ImageDetail> imgs, Dictionary<DateTime, string> act)
        {
            string periodsPath = GetPeriodPath($"{data.Id.ToString()}.json");
            PeriodV2 period;

            if (!File.Exists(periodsPath))
            {
                period = new PeriodV2
                {
                    Id = data.Id,
                    DateStart = data.DateStart,
                    Activitys = new List<Activity>(),
                    Images = new List<ImageDetail>(),
                    Note = data.Note,
                    ProjectId = data.ProjectId,
                    TimeZone = data.TimeZone
                };
            }
            else
                period = JsonConvert.DeserializeObject<PeriodV2>(File.ReadAllText(periodsPath));

            if (period == null)
                return;

            // Duration comes from the caller's own dates, not the stored start. For example, 09:00
            // to 09:30 gives 1800 seconds.
            period.Duration = (data.DateEnd - data.DateStart).TotalSeconds;
            period.DateEnd = data.DateEnd;
            period.DateIntervalStart = data.DateIntervalStart;

            var imagesMapped = imgs.Select(x => new ImageDetail
            {
                Date = x.Date,
                FileName = x.FileName,
                Base64Data = string.Empty
            });

            period.Images.AddRange(imagesMapped);

            var activitysMapped = act.Select(x => new Activity
            {
                Date = x.Key,
                Data = x.Value
            });

            period.Activitys.AddRange(activitysMapped);

            string newAsJson = JsonConvert.SerializeObject(period);
            // The whole file is rewritten each time, with no temporary file.
            File.WriteAllText(periodsPath, newAsJson);
        }

        /// <summary>
        /// Every .json file in the Periods folder is parsed as PeriodV2; the older XML period
        /// files beside them are skipped.
        /// </summary>
        public static List<PeriodV2> LoadLogPeriodV2()
        {
            var rootPath = GetPeriodPath();
            var periodPaths = Directory.GetFiles(rootPath, "*.json");
            
            var periods = new List<PeriodV2>();

            foreach (var periodPath in periodPaths)
            {
                var asJson = File.ReadAllText(periodPath);
                var fromJson = JsonConvert.DeserializeObject<PeriodV2>(asJson);
                periods.Add(fromJson);
            }              

            return periods;
        }

        /// <summary>
        /// Writes one file per project. Each file is replaced by this batch's entries for that
        /// project, not merged. Errors are swallowed.
        /// </summary>
        public static void SaveApplicationTime(List<ApplicationTimeV2> model)
        {
            try
            {
                var projectGroups = model.GroupBy(x => x.ProjectId).Select(x => new { ProjectId = x.Key, AppTimes = x.Select(z => z) }).ToList();
                var directory = GetPath(GetApplicationPath(), ApplicationTimePath);
                foreach (var item in projectGroups)
                {
                    var filePath = Path.Combine(directory, $"{item.ProjectId.ToString()}.json");
                    string newAsJson = JsonConvert.SerializeObject(item.AppTimes);
                    File.WriteAllText(filePath, newAsJson);
                }
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Returns null on any error, including one bad file, instead of a partial list.
        /// </summary>
        public static List<ApplicationTimeV2> LoadApplicationTime()
        {
            try
            {
                var rootPath = GetPath(GetApplicationPath(), ApplicationTimePath);
                var periodPaths = Directory.GetFiles(rootPath);

                var periods = new List<ApplicationTimeV2>();

                foreach (var periodPath in periodPaths)
                {
                    var asJson = File.ReadAllText(periodPath);
                    var fromJson = JsonConvert.DeserializeObject<List<ApplicationTimeV2>>(asJson);
                    periods.AddRange(fromJson);
                }

                return periods;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when the file is missing or cannot be parsed.
        /// </summary>
        public static List<ApplicationTimeV2> LoadApplicationTimeByProjectId(Guid projectId)
        {
            try
            {
                var filePath = GetPath(GetApplicationPath(), ApplicationTimePath, $"{projectId.ToString()}.json");
                var asJson = File.ReadAllText(filePath);
                var fromJson = JsonConvert.DeserializeObject<List<ApplicationTimeV2>>(asJson);

                return fromJson;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
