/*
 * Sends e-mail through the cross-platform messaging plugin's EmailMessenger, building the message
 * from whichever parts are non-empty. An optional attachment stream is first written to a file in
 * the Android cache directory, because the builder attaches files by path.
 */
using Plugin.Messaging;
using System;
using System.IO;

namespace Radiatori
{

    public static class Emailer
    {
        public static void sendEmail(string[] to, string[] cc, string subject, string body)
        {
            // Passes nulls for the stream, name and content type, so the attachment branch is
            // skipped.
            sendEmail(to, cc, subject, body, null, null, null);
        }

        public static void sendEmail(string[] to, string[] cc, string subject, string body, Stream fileStream, string fileName, string fileContentType)
        {
            IEmailTask emailService = CrossMessaging.Current.EmailMessenger;
            // When the device has no mail setup, a RadiatoriException with a user-facing message
            // is thrown instead of failing silently.
            if (emailService.CanSendEmail)
            {
                var builder = new EmailMessageBuilder();
                if (to != null && to.Length > 0) builder.To(to);
                if (cc != null && cc.Length > 0) builder.Cc(cc);
                if (subject != null && subject.Length > 0) builder.Subject(subject);
                if (body != null && body.Length > 0) builder.Body(body);
                if (fileStream != null)
                {
                    // The file goes under a "files" folder in the app cache directory, and Mkdirs
                    // creates that folder before the file is created.
                    var dir = new Java.IO.File(Xamarin.Forms.Forms.Context.CacheDir, "files");
                    var path = new Java.IO.File(dir, fileName).AbsolutePath;
                    dir.Mkdirs();
                    using var fileOut = System.IO.File.Create(path);
                    fileStream.CopyTo(fileOut);
                    // Closing before WithAttachment flushes the copied bytes to disk. The using
                    // declaration would only dispose at the end of the method.
                    fileOut.Close();
                    builder.WithAttachment(path, fileContentType);
                }
                var msg = builder.Build();
                emailService.SendEmail(msg);
            }
            else
            {
                throw new RadiatoriException("Questo dispositivo non è configurato per inviare e-mail");
            }
        }


    }
}
