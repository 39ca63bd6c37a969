// Stand-in for the platform's alert and action-sheet dialogs: each waits, open, until the device answers it.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals
{
	public static class DeviceDialogs
	{
		internal static readonly List<DeviceDialog> open = new List<DeviceDialog>();

		// The open dialogs, oldest first.
		public static IReadOnlyList<DeviceDialog> Open => open;

		public static Task<string> Ask(string title, string message, string cancel, string destruction, string[] buttons, bool freeText = false)
		{
			var dialog = new DeviceDialog
			{
				Title = title, Message = message, Cancel = cancel, Destruction = destruction,
				Buttons = buttons ?? new string[0], FreeText = freeText
			};
			open.Add(dialog);
			return dialog.answer.Task;
		}
	}

	public class DeviceDialog
	{
		// Completed with continuations posted to the waiting code's context, not run inside Answer.
		internal readonly TaskCompletionSource<string> answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

		public string Title { get; internal set; }
		public string Message { get; internal set; }
		public string Cancel { get; internal set; }
		public string Destruction { get; internal set; }
		public string[] Buttons { get; internal set; }
		public bool FreeText { get; internal set; }

		// The chosen text (a button, the cancel or destruction text, or any text for a free-text dialog); null = dismissed.
		public void Answer(string text)
		{
			DeviceDialogs.open.Remove(this);
			answer.TrySetResult(text);
		}
	}
}
