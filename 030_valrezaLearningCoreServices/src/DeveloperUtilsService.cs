/*
 * Provides developer maintenance actions and a disk write benchmark. Each maintenance method runs
 * one repository operation inside its own unit of work. They all follow the same sequence: create
 * the unit of work, get the repository bound to it, run the operation, write an info log line,
 * then commit. Disposal ends the unit of work whether or not the commit was reached. The benchmark
 * clears a fixed temp folder, writes ten random 100 MB files into it and returns a text report
 * with one timing line per file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Core.Services
{
    public class DeveloperUtilsService : ServiceBase.ServiceBase, IDeveloperUtilsService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeveloperUtilsService));

        public void MoveAllDocsToRecognition()
        {
           using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
             {
                var repo = this.RepositoryFactory.Get<IDeveloperUtilsRepository>(unitOfWork);
                repo.MoveAllDocsToRecognition();
                // The info line is written before Commit, so it appears in the log even when the
                // commit then throws.
                _log.Info("MovedAllDocsToRecognition");
                unitOfWork.Commit();
             };
        }

        public void ResetLookups()
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                var repo = this.RepositoryFactory.Get<IDeveloperUtilsRepository>(unitOfWork);
                repo.ResetLookups();
                _log.Info("ResetLookups");
                unitOfWork.Commit();
            };
        }

        public void ResetTraining()
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                var repo = this.RepositoryFactory.Get<IDeveloperUtilsRepository>(unitOfWork);
                repo.ResetTraining();
                _log.Info("ResetTraining");
                unitOfWork.Commit();
            };
        }

        public void ResetCustomSettings()
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                var repo = this.RepositoryFactory.Get<IDeveloperUtilsRepository>(unitOfWork);
                repo.ResetCustomSettings();
                _log.Info("ResetCustomSettings");
                unitOfWork.Commit();
            };
        }

        public void ResetRecognition(bool resetClient)
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                var repo = this.RepositoryFactory.Get<IDeveloperUtilsRepository>(unitOfWork);
                // resetClient is passed through unchanged; what it controls is decided by the
                // repository.
                repo.ResetRecognition(resetClient);
                _log.Info("ResetRecognition");
                unitOfWork.Commit();
            };
        }

        public string CheckDiskPerformance()
        {
            var tempDirPath = CaptureThisPathHelper.GetFullTempDirPath("CT_Performance_Test");
            if (Directory.Exists(tempDirPath))
            {
                // Deleting recursively first keeps files from an earlier run out of this run's
                // folder, and the next check then always finds the folder missing and recreates it
                // empty.
                Directory.Delete(tempDirPath, true);
            }
            if (!Directory.Exists(tempDirPath))
            {
                Directory.CreateDirectory(tempDirPath);
            }

            return CheckDiskPerformance(tempDirPath);
        }

        public string CheckDiskPerformance(string testPath)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Write to "+testPath);
            var rnd = new Random();

            int length = 100;

            for (int i = 0; i < 10; i++)
            {
                // length is in megabytes, so each buffer holds 100 * 1024 * 1024 = 104,857,600
                // random bytes, allocated anew on each of the ten passes.
                byte[] data = new byte[length*1024*1024];
                rnd.NextBytes(data);
                var file = Path.Combine(testPath, string.Format("{0}MB_Test{1}.bin", length, i));

                var stw = new Stopwatch();
                stw.Start();
                File.WriteAllBytes(file, data);
                stw.Stop();

                var fi = new FileInfo(file);

                var length1 =  fi.Length;
                
                // The byte count is divided by 1024 twice in integer arithmetic before the cast,
                // so whole megabytes are used: 104,857,600 bytes written in 0.5 s gives 100 / 0.5
                // = 200.00 MB/Sec.
                var performance = (double)(length1 / 1024 / 1024) / stw.Elapsed.TotalSeconds;


                // The written files stay in testPath after the report is built; the parameterless
                // overload removes them when it next runs.
                sb.AppendLine(string.Format("Write to {0} in {1}ms for {2} = {3:0.00} MB/Sec", fi.Name, stw.ElapsedMilliseconds, ByteToHumanReadableSize.ConvertByteLengthToHumanReadableSize(length1),performance));
            }

            var result = sb.ToString();
            return result;
        }
    }
}
