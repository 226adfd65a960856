using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.SupplierFinder;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class SenderAndMailTests
    {
        [Fact]
        public void SenderIbanVatIdAndZipAreFoundOnTheOcrPage()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"invoice.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"200\" t=\"300\" r=\"500\" b=\"340\">D-80331</wd><wd l=\"520\" t=\"300\" r=\"800\" b=\"340\">München</wd>\n" +
                "<wd l=\"200\" t=\"3000\" r=\"400\" b=\"3040\">USt-IdNr.</wd><wd l=\"420\" t=\"3000\" r=\"800\" b=\"3040\">DE123456788</wd>\n" +
                "<wd l=\"200\" t=\"3100\" r=\"300\" b=\"3140\">IBAN</wd><wd l=\"320\" t=\"3100\" r=\"1200\" b=\"3140\">DE89370400440532013000</wd>\n" +
                "<wd l=\"200\" t=\"3200\" r=\"300\" b=\"3240\">alt</wd><wd l=\"320\" t=\"3200\" r=\"1200\" b=\"3240\">DE89370400440532013001</wd>\n" +
                "</page></pages></document>");
            var container = new RecognitionContainer(new RecognitionDocument()) { MultiPageResultReader = new MultiPageResultReaderFactory().Create(file), Profile = new Profile() };
            var finder = new OcrDocumentValueFinder();

            finder.RecognizeIbansOnDocument(container);
            finder.RecognizeVatIdsOnDocument(container);
            finder.RecognizeZipCodesOnDocument(container);
            File.Delete(file);

            var values = container.RecognitionDocument.DocumentValues;
            // The second IBAN fails its check digits.
            Assert.Equal("DE89370400440532013000", Assert.Single(values.Ibans).Text);
            Assert.Equal("DE123456788", Assert.Single(values.VatIds).Text);
            Assert.Contains(values.ZipCodes, z => z.Text == "80331");
        }

        [Fact]
        public void MailServiceSendsThroughTheProfilesSmtpHost()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var received = Task.Run(() => ReceiveOneMail(listener));
            var profile = new Profile { DisplayName = "Main" };
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_UseValreza, false);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_Hostname, "127.0.0.1");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_Port, ((IPEndPoint)listener.LocalEndpoint).Port);
            // Mono's SmtpClient has no default credentials: the profile names an account (the server asks for none).
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_Username, "capture");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_Password, "secret");
            Modules.Register();
            var profiles = new Mock<IProfileService>();
            profiles.Setup(p => p.GetDefaultProfile()).Returns(profile);
            Kernel.Instance.Rebind<IProfileService>().ToConstant(profiles.Object);

            var mail = new SendMailContainer { Header = "Import failed", Content = "Batch 17 stopped", AppendSenderDetails = false };
            mail.Receivers.Add("admin@example.org");

            bool sent = Kernel.Instance.Get<IMailService>().SendMail(mail);
            listener.Stop();

            Assert.True(sent);
            string session = received.Result;
            Assert.Contains("RCPT TO:<admin@example.org>", session);
            Assert.Contains("MAIL FROM:<noreply@valreza.net>", session);
            Assert.Contains("Batch 17 stopped", session);
            Assert.Contains("Main: Import failed", session);
        }

        // A minimal SMTP responder: answers each command and records the session, the mail data included.
        private static string ReceiveOneMail(TcpListener listener)
        {
            var session = new StringBuilder();
            using (var client = listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
            {
                writer.WriteLine("220 localhost SMTP");
                string line;
                bool inData = false;
                while ((line = reader.ReadLine()) != null)
                {
                    session.AppendLine(line);
                    if (inData)
                    {
                        if (line == ".") { inData = false; writer.WriteLine("250 OK"); }
                        continue;
                    }
                    string command = line.ToUpperInvariant();
                    if (command.StartsWith("EHLO")) writer.WriteLine("250 localhost");
                    else if (command.StartsWith("DATA")) { inData = true; writer.WriteLine("354 go on"); }
                    else if (command.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
                    else writer.WriteLine("250 OK");
                }
            }
            return session.ToString();
        }

        // Only plain addresses are valid: one space in it is enough to refuse an address.
        [Fact]
        public void AnEmailAddressWithASpaceIsNotValid()
        {
            Modules.Register();
            var trust = Kernel.Instance.Get<valreza.Learning.Core.IServices.Email.IEmailTrustService>();

            Assert.True(trust.IsValidEmailString("max.mustermann@firma.de"));
            Assert.False(trust.IsValidEmailString("max mustermann@firma.de"));
        }
    }
}
