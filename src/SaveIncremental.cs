/*
 * Archives the active document and then saves it. The file as last saved on disk is copied under a
 * numbered name into an "archive" folder beside it, then the document is saved over the original
 * path.
 */
using Grasshopper;
using Grasshopper.Kernel;
using System;
using System.IO;
using System.Windows.Forms;

namespace MetaHopper
{
	internal static class SaveIncremental
	{
		public static void Save()
		{
			try
			{
				var doc = Instances.ActiveCanvas.Document;
				var saveDir = Path.Combine(Path.GetDirectoryName(doc.FilePath), "archive");

				if (!Directory.Exists(saveDir))
					Directory.CreateDirectory(saveDir);

				// The copy runs before saving so that the archive holds the previous version, not
				// the one being saved.
				File.Copy(doc.FilePath, CreateNewUniqueFileName(saveDir, doc.FilePath));

				var docIO = new GH_DocumentIO(doc);
				if (!docIO.Save())
					throw new IOException("The document could not be saved.");
			}
			catch (Exception ex)
			{
				// Any exception is caught and shown here, including the one thrown when the
				// document has no file path yet.
				MessageBox.Show("Save and Archive failed: " + ex.Message);
			}
		}

		private static string CreateNewUniqueFileName(string saveDir, string fileName)
		{
			// Numbering starts at 000 and uses the first free number. For example, with
			// model_000.gh and model_001.gh already present, the new name is model_002.gh. The
			// "000" format pads to three digits and gives more digits past 999.
			int i = 0;
			var name = Path.GetFileNameWithoutExtension(fileName);
			var ext = Path.GetExtension(fileName);

			var newName = Path.Combine(saveDir, string.Format("{0}_{1:000}{2}", name, i, ext));

			while (File.Exists(newName))
			{
				i++;
				newName = Path.Combine(saveDir, string.Format("{0}_{1:000}{2}", name, i, ext));
			}

			return newName;
		}
	}
}
