// Stand-in for Xam.Plugins.Messaging (e-mail): the device's mail account is DEVICE_DIR/outbox, each mail a .eml written with MimeKit.
using System;
using System.IO;
using MimeKit;

namespace Plugin.Messaging
{
	public interface IEmailMessage { }

	public interface IEmailTask
	{
		bool CanSendEmail { get; }
		void SendEmail(IEmailMessage email);
	}

	public static class CrossMessaging
	{
		public static DeviceMessaging Current { get; } = new DeviceMessaging();
	}

	public class DeviceMessaging
	{
		public IEmailTask EmailMessenger { get; } = new Outbox();
	}

	class Outbox : IEmailTask
	{
		static string Dir => Path.Combine(Android.App.Application.Dir, "outbox");

		/// <summary>
		/// True only when DEVICE_DIR/outbox exists, not when the device has a mail app set up, as
		/// with the real plugin.
		/// </summary>
		public bool CanSendEmail => Directory.Exists(Dir);

		public void SendEmail(IEmailMessage email) =>
			((EmailMessage)email).Message.WriteTo(Path.Combine(Dir, DateTime.Now.ToString("yyyyMMdd-HHmmss-") + Guid.NewGuid().ToString("N")[..8] + ".eml"));
	}

	class EmailMessage : IEmailMessage
	{
		public MimeMessage Message;
	}

	public class EmailMessageBuilder
	{
		readonly MimeMessage message = new MimeMessage();
		readonly BodyBuilder body = new BodyBuilder();

		public EmailMessageBuilder To(string[] to) { message.To.AddRange(Array.ConvertAll(to, MailboxAddress.Parse)); return this; }
		public EmailMessageBuilder Cc(string[] cc) { message.Cc.AddRange(Array.ConvertAll(cc, MailboxAddress.Parse)); return this; }
		public EmailMessageBuilder Subject(string subject) { message.Subject = subject; return this; }
		public EmailMessageBuilder Body(string text) { body.TextBody = text; return this; }
		public EmailMessageBuilder WithAttachment(string path, string contentType) { body.Attachments.Add(path, ContentType.Parse(contentType)); return this; }

		public IEmailMessage Build()
		{
			message.Body = body.ToMessageBody();
			return new EmailMessage { Message = message };
		}
	}
}
