using System;
using System.IO;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Workflow.Core;
using Ninject;

namespace Bookkeepers.Input
{
    [Programmability("Emails importieren - Bookkeepers", 999999)]
    public class FileImportForEmail : IPreInputBatchProcessing
    {
       /// <summary>
       /// Each subfolder of the e-mail input folder holds one mail. Its welvorio file and a second
       /// file are copied in under a shared new GUID, so the import can pair them by name.
       /// </summary>
       public void Process(string targetDirectoryName, Profile profile)
       {

           string sInputDir = profile.GetCustomSettingText(ProfileCustomSettingConstants.EMAIL_INPUT_DIR);

           if (Directory.Exists(sInputDir))
           {
               var dirs = Directory.GetDirectories(sInputDir);
               foreach (var dir in dirs)
               {
                   var files = Directory.GetFiles(dir);
                   var welvorioFile = files.FirstOrDefault(c => c.ToLower().EndsWith("welvorio"));
                   // The paths from GetFiles are full paths, so the file name is compared, and the
                   // welvorio file itself is never taken as the second file.
                   var mailFile = files.FirstOrDefault(c => c != welvorioFile && Path.GetFileName(c) != "email.pdf");

                   if (!string.IsNullOrEmpty(welvorioFile) && !string.IsNullOrEmpty(mailFile))
                   {
                       var guid = Guid.NewGuid();

                       // Source folders are removed once copied, so each mail is imported only once.
                       File.Copy(welvorioFile,Path.Combine(targetDirectoryName,guid.ToString()+".welvorio"));
                       File.Copy(mailFile,Path.Combine(targetDirectoryName,guid.ToString()+".pdf"));
                       Directory.Delete(dir, true);
                   }
               }
           }
       }
    }
}
