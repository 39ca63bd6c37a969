/*
 * Opens the bundled ECLibrary.db read-only. The first time, it copies the file from the Android
 * assets into the personal folder. The copy goes to a ".tmp" file and is moved to the final name
 * only after all bytes are written, so the final name only ever appears through that move. Later
 * constructions find the file already there and open it directly.
 */
namespace Radiatori;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Android.App;
using SQLite;

internal class ECLibrarySQLiteConnection : SQLiteConnection
{
	private const string DB_FILE_NAME = "ECLibrary.db";

	/// <summary>
	/// The path is resolved, and the file copied if needed, before the base constructor opens it.
	/// </summary>
	public ECLibrarySQLiteConnection() : base(ECLibrarySQLiteConnection.getDBFileName(), SQLiteOpenFlags.ReadOnly)
	{
	}

	private static string getDBFileName()
	{
		string dbPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), ECLibrarySQLiteConnection.DB_FILE_NAME);
		if (!File.Exists(dbPath))
		{
			using Stream stream = Android.App.Application.Context.Assets.Open(ECLibrarySQLiteConnection.DB_FILE_NAME);
			using FileStream fileStream = new FileStream(dbPath + ".tmp", FileMode.Create);
			byte[] bytes = new byte[1024];
			int count;
			// Copies in 1024-byte chunks until Read returns 0. Only count bytes are written, so a
			// short last chunk is not padded.
			while ((count = stream.Read(bytes, 0, bytes.Length)) > 0)
			{
				fileStream.Write(bytes, 0, count);
			}
			fileStream.Flush();
			fileStream.Close();
			stream.Close();
			// The streams are closed explicitly above because the using declarations would dispose
			// them only at the end of the method, after this move.
			File.Move(dbPath + ".tmp", dbPath);
		}
		return dbPath;
	}
}
