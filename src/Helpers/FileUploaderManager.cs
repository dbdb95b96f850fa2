/*
 * Holds one process-wide list of HolterFile uploads reached through Instance. Callers add files,
 * then start, stop or delete them by list position or by reference. AddFilesUnfinished rebuilds
 * the list from .obj files saved in a local temp folder, and AreFilesInProgress reports whether
 * any upload is not completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using LiveCapture.Domain;
using LiveCapture.Utility;

namespace LiveCapture.Helpers
{
    public class FileUploaderManager
    {
        private const string TAG = "FileUploaderManager";

        /// <summary>
        /// Created on the first read of Instance; the private constructor makes Instance the only
        /// way to get one.
        /// </summary>
        private static FileUploaderManager _Instance;
        public static FileUploaderManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new FileUploaderManager();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Every change and enumeration of Files takes this lock, because AddFilesUnfinished adds
        /// files from a Task.Run background thread; the window binds Files under the same lock.
        /// </summary>
        internal static readonly object locker = new object();
        public TrulyObservableCollection<HolterFile> Files { get; private set; } = new TrulyObservableCollection<HolterFile>();

        private FileUploaderManager()
        {    
        }

        public void AddFile(HolterFile file)
       {
            lock (locker)
            {
                Files.Add(file);
            }
        }

        public async Task StartFile(int index)
        {
            await Files[index].Uploader.Start();
        }

        public async Task StopFile(int index)
        {
            await Files[index].Uploader.Stop();
        }

        /// <summary>
        /// Delete runs on the uploader before RemoveAt, while the item is still at this index.
        /// </summary>
        public void DeleteFile(int index)
        {
            lock (locker)
            {
                Files[index].Uploader.Delete();
                Files.RemoveAt(index);
            }
        }

        public void DeleteFile(HolterFile file)
        {
            lock (locker)
            {
                file.Uploader.Delete();
                Files.Remove(file);
            }
        }

        public void Clear()
        {
            lock (locker)
            {
                Files.Clear();
            }
        }

        public async Task AddFilesUnfinished()
        {
            await Task.Run(() =>
            {
                // The relative path is resolved against the process working directory.
                DirectoryInfo dirInfo = new DirectoryInfo(".\\temp\\");
                if (dirInfo.Exists == false)
                {
                    return;
                }

                FileInfo[] fileInfos = dirInfo.GetFiles("*.obj");
                foreach (var fileInfo in fileInfos)
                {
                    var holterFile = SerializationHelper.DeserializeObject<HolterFile>(fileInfo.FullName);
                    // Whatever state was saved, reloaded files are set back to Queue.
                    holterFile.State = Constants.UploadState.Queue;
                    AddFile(holterFile);
                }
            });
        }

        public bool AreFilesInProgress()
        {
            // An empty list gives false; files in Queue and UploadCompleted give a count of 1, so
            // true.
            lock (locker)
            {
                return Files.Where(i => i.State != Constants.UploadState.UploadCompleted).Count() > 0;
            }
        }

    }
}
