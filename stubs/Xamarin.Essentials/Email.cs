// Stand-in for Xamarin.Essentials' Email (its netstandard build only throws): the phone's mail app
// is a folder, outbox under the app's data, where the message lands as a .eml file with its
// attachments, written by System.Net.Mail; the screen says so.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class EmailAttachment
    {
        public EmailAttachment(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            var bandeja = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "outbox");
            Directory.CreateDirectory(bandeja);
            // Recipients that are blank or that MailAddress rejects are dropped silently here,
            // while Xamarin.Essentials does no such filtering and hands the To list to the
            // device's mail composer.
            var para = (message.To ?? new List<string>()).Where(Valida).ToList();
            using (var correo = new MailMessage { From = new MailAddress("telefono@localhost"), Subject = message.Subject, Body = message.Body })
            {
                para.ForEach(correo.To.Add);
                foreach (var adjunto in message.Attachments)
                    correo.Attachments.Add(new Attachment(adjunto.FullPath));
                using (var cliente = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = bandeja })
                    cliente.Send(correo);
            }
            Console.WriteLine("[Email] " + string.Join(", ", para) + ": " + message.Subject + " (" + message.Attachments.Count + " adjunto) -> " + bandeja);
            return Task.CompletedTask;
        }

        static bool Valida(string direccion)
        {
            try
            {
                return !string.IsNullOrWhiteSpace(direccion) && new MailAddress(direccion.Trim()) != null;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
