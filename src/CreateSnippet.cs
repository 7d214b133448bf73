/*
 * Saves the objects selected on the canvas as a user object by embedding them in a stored template
 * and opening the standard user-object properties dialog. The button action calls SaveThisSnippet,
 * which copies the selection to the system clipboard, re-encodes it as Base64 binary text, writes
 * the template back to the clipboard with that text in place of a token, and then calls Paste.
 * Paste reads the clipboard into a separate document, tidies it, and hands its first active object
 * to NewUserObjectCustom, which saves the user object. The system clipboard carries the data
 * between these steps, so their order matters and earlier clipboard contents are replaced.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using GH_IO;
using GH_IO.Serialization;
using Grasshopper.Kernel.Parameters.Hints;

namespace MetaHopper
{
	public class CreateSnippet : SingleButtonParam
	{
		/// <summary>
		/// Looked up on each access, so it reflects the document this parameter belongs to at that
		/// moment.
		/// </summary>
		GH_Document doc { get { return this.OnPingDocument(); } }
		public CreateSnippet()
		{
			Name = "Save Snippet";
			NickName = "Save Snippet";
			Description = "Save a collection of components to your toolbar as a UserObject.";
			this.Category = "MetaHopper";
			this.SubCategory = "Utility";
		}
		/// <summary>
		/// Template archive stored as Base64 binary; XMLFromSnip turns it into XML text before the
		/// token is replaced.
		/// </summary>
		static string SCRIPTSNIP = "pVcLbFPXGXZcJ47zaniplHXhNqydQ6mhKyvt0kBubCe+NE4sXxOSdohe+57EF67vcc69zmMwFUHZyGCtkAaDdRvs0Y5JYxJNSwFRCh3joXZaodO6ZWwkwCa167plGiLqULv/3JdtbLJJc3SU+H///zn/9/9xRTHWPoVPicPhoKeGJYmkNIC6EFElrFBWxGF8nObx+GUpHccCES3FMqqYljN9krJ2oFDRA6edigRwIpNCihZCgogIFSk1RSosFhegZKoxNvqXOb/p3Nmx5amathS/50N3hKABCQ1SfgV1yifBininSQ4jNRkbTiPKvsNMptrkdWCSEmTK+ZzubbetxSMZJTQk2rzdDnF2APVKiqRBFhGC04hoElIts/S4AoKm+ymHLzOV16++8fbF8soAUhNESmtm8jREh6tDSCHrW62fIFDkFSmdRpqvL+mJQgy0WKpVSPqptqh+nFE0y69eJAhnHYRrenCa5LKYQPqQLlkHX78Jhiqp7ycxTmVrvGlFaRcknOfKQykFbjzRRLpdGMYZLVe2oo3gTLpAuIzNaElMckluP06lBWXYytvV0dKysjQYFiTZIs0QkiiTEhSlWYnH1/kSOJVXqRpWEQkaZEKGUFVbiG2X4kQg5kVYMZUWhDMje3edcVorW56eSoOWp6W/X4NuPXJKcrWtyj7Fi3898NPrnwbaD1xXv/3IhYZjecFWxZCqMeatevxY0QRJMV53pWmwlhVFPSZB5nGGJGzdt8oZRtWIpPQxKhhgmpj6aDDSzvqDsRDHr+ZiIb6Di9Q3VlcwzACWREaE96qhWFJSvW2htVbTMCJONGygQgzTRgRVTWIIhlhsXxSl8AAykvRqoOyjV4QV4C1iegVZRQ26i69WV9Af01dEUDXkte1m3XGd1KH1ZxOjwFXlsb2GOSZHzGdYAzEbPWi3+vhhIKcs+QGBMDS+tDSANbCcH6uP1aBW8YyGVF+ESjQa0TJMFBITlD4ZtTJxPGTUGNRz3Nu1aIHLF6HgLXjIm5M6w0hQRxVgQobr7AZlLxAasuZ83UXkeorI9TRaVWQYIztfgAiD4NLHS19BDO7tVZFmlq2IgNcwaJfB1808mA1sEXMruyeH3dNgl6RY7jEiKKoMGGT2hteIJe8NFNc0cJKV5WJXa0sFh9ISQTyWM/SxTysazmgQBxjkRNUWNKvhx7JswJzqa0PQS1LCxwUVUCRCXEaPczmPzchkOYPj69Tb3LiZbOPt+wOguyC/YnJhBEBrffMW8TWd8ipFxKs0SYZuTGAiAiQYgQUHqLF6vT/qF+mJTGeGTySRmJGzVX5oidm8xSaQh9WBBZCpJggQhEkEq5IlQKdFEM46imJcAiAThjeRRB2e7gPiOUDCkUhHW3XFPGqsmgsFovB7Lj3ldOiPDzZNUbDsY8Osw3Ho+cqbAp02nnSoRwUYP0VPyZGd6/8GxLu1YLfG415tUCDIwYo4jhguJfShKGwDw/3n0eOAvEEuwMZCT/x5V3jlL5fMbm2c3VfjOqucmlP+UfOlzXd8/cXxii/1u33NbL9bmUg1v3No9LWtU99b+t6fDksbO5+srfruS9c+2ShdfCF277Or3q/r3Pf9Bf0PKvyKw88/NmfqzZ5526+5Qidm3Du58HjT2a1Lnmn2jhHn6jfvGb5xeGb7jvO1N3aeedl54IVN8y9v5T5cUZv8Q9eZhadP3Nh79YYzs+bdy9tmXXh1+f2fqWysXBr2P/P5utM/+MdDv++eWzk1b/9rk3sWv3pXf93l469vqX+45HSZ80T31D73nPfHXhyaffbhf/uvHNx29LjD01Bb9ejbnnu2LZtcviC9OE4OTTrPjN79x7kjB3edOLnP+bNzT4/sON8a/LhrbMv8ZcNXxNEvf7D4O4/uPflBZvy3R09/4tzwz2WuI/W/GtkkNF2bcI2PvcLvH5oYv7lmJD75wKzaU57dR//13oLY2ktPdHx2Vt1jP6EDjQt2BH7e8vTmKk5RASMTqC0jidZgm9l68OYXv/BS56ayY0e+VjfBlLXjxHpk73Ultx905R1SYn0u120yqjozWkQgwNGMIagP65oo6kUEgfuCkV3F6482fzBedZozx1xHGcH8bU8bk2H3a3xYQ0+tYeKSIpDhKKKz1IYTBd615mslONUiqOiRpbw+cr20Myx1074OBUQSZADitS26La9t0pI1J/ZQSjZzBl+WPm9rd6fkW4FttQQYMKj6WmEfhblmDUL4CwnEm8Xu/yLOIy2GhjRvNgDLjzmyLdzNWRYKkaShsSI7T/P2SX1E6qQFOuEbfoACOBtboOPZUn30Uu58fa/cA5xf+6vtO4flWKBcl7n8VHBKOlO4c7l1MifqGyecjTs/fvZ3daPh7RMbLq0Ud/2wEt5RMb1yg55V7BHPPVfyhidw7KO7wtUPzHrH8KeHo++tpt6dAO54MEYQYhMJpGb3wmKwOcN4k0wXrJx05DBDRdvn+tb7Lr3C7eBedo9pvxhoXTRt+5QMFfQMkDrTxl5o65iu9fizkVrNUs0nIQlYnEKwBeTkYHRP4X8M/+MNb4c7PA+nGVD85K03fPI5/YbNC7EL67aW6iL1m2nIMmnrUTBs0QIufBdPbLj/Crv3wuZv1b319x9NX0C2sIBsQQEd/28t9pu12FasFs0/1mvxHw==";
		/// <summary>
		/// Placeholder inside the template's XML that SaveThisSnippet swaps for the encoded
		/// selection.
		/// </summary>
		static string tokenToReplace = "REPLACETHISWITHSNIP";
		/// <summary>
		/// Parses archive XML and returns the same archive as Base64 binary, a single-line string
		/// that can sit inside another XML document as text.
		/// </summary>
		static string BinaryFromSnip(string snip)
		{
			GH_Archive ar = new GH_Archive();
			ar.Deserialize_Xml(snip);
			return Convert.ToBase64String(ar.Serialize_Binary());
		}
		/// <summary>
		/// Inverse of BinaryFromSnip: decodes Base64 binary into an archive and writes it back out
		/// as XML.
		/// </summary>
		static string XMLFromSnip(string snip)
		{
			GH_Archive ar = new GH_Archive();
			ar.Deserialize_Binary(Convert.FromBase64String(snip));
			return ar.Serialize_Xml();
		}

		/// <summary>
		/// Reads the system clipboard, so SaveThisSnippet must place the filled template there
		/// first; the pasted objects land in io.Document, not in the open canvas document.
		/// </summary>
		static void Paste()
		{
			GH_DocumentIO io = new GH_DocumentIO();
			io.Paste(GH_ClipboardType.System);
			// Finds the smallest pivot X and Y, truncated to whole numbers; for pivots (120.7, 40)
			// and (80, 95) the minimum is (80, 40), and the move of (-80, -40) puts that corner at
			// the origin.
			int minx = Int32.MaxValue, miny = Int32.MaxValue;
			foreach (IGH_DocumentObject o in io.Document.Objects)
			{
				var p = o.Attributes.Pivot;
				if (p.X < minx) minx = (int)p.X;
				if (p.Y < miny) miny = (int)p.Y;
			}
			var move = new System.Drawing.Size(0 - minx, 0 - miny);
			io.Document.TranslateObjects(move, false);
			io.Document.SelectAll();
			io.Document.ExpireSolution();
			// Gives every pasted object a fresh instance id, so they don't repeat the ids stored
			// in the clipboard archive.
			io.Document.MutateAllIds();
			// Unlocks each active object so none is stored in a disabled state.
			foreach (var item in io.Document.ActiveObjects())
			{
				item.Locked = false;
			}
			// The first active object becomes the basis of the user object; its component type and
			// data are what get saved.
			NewUserObjectCustom(io.Document.ActiveObjects().First());
		}

		protected override Bitmap Icon
		{
			get
			{
				return null;
			}
		}
		public override Guid ComponentGuid
		{
			get { return new Guid("{c9198b13-b84f-4392-8124-9d29ee32dd04}"); }
		}

		/// <summary>
		/// Runs when the button is pressed, using the document this parameter currently sits in.
		/// </summary>
		internal override void PerformButtonAction()
		{
			SaveThisSnippet(this.doc);
		}
		internal static void SaveThisSnippet(GH_Document doc)
		{
			// The query is lazy and is enumerated by Count and again by Copy; with nothing
			// selected the method returns before touching the clipboard.
			var selected = doc.Objects.Where(o => o.Attributes.Selected).Select(o => o.InstanceGuid);
			if (selected.Count() == 0) return;
			GH_DocumentIO io = new GH_DocumentIO(doc);
			io.Copy(GH_ClipboardType.System, selected);
			// Copy has put the selection on the clipboard as archive XML, which BinaryFromSnip
			// re-encodes as Base64 text; the clipboard is then cleared and refilled with the
			// template XML holding that text where the token was.
			string newText = BinaryFromSnip(Clipboard.GetText());
			io.ClearClipboard(GH_ClipboardType.System);
			Clipboard.SetText(XMLFromSnip(SCRIPTSNIP).Replace(tokenToReplace, newText));
			Paste();
		}
		public override GH_Exposure Exposure
		{
			get
			{
				return GH_Exposure.hidden;
			}
		}
		/// <summary>
		/// Shows the user-object dialog prefilled with default names and with category,
		/// subcategory, hidden, drop-down and section values read from the grasshopper_userobject
		/// settings. On OK it stores the chosen values back as the new defaults and saves a user
		/// object built from obj, returning true; on cancel it returns false and writes no settings
		/// or files.
		/// </summary>
		static bool NewUserObjectCustom(IGH_DocumentObject obj)
		{
			GH_SettingsServer settings = new GH_SettingsServer("grasshopper_userobject");
			GH_UserObjectProperties dialog = new GH_UserObjectProperties();
			dialog.Text = "Save Snippet as User Object";
			GH_WindowsFormUtil.CenterFormOnCursor(dialog, true);
			dialog.ObjectIcon = Properties.Resources.SnippetIcon;
			// The dialog's controls are reached by name through ReflectionHelper, so these strings
			// must match the dialog's member names.
			ReflectionHelper.SetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "txtName"), "Text", "Custom Snippet");
			ReflectionHelper.SetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "txtNickName"), "Text", "Snippet");
			ReflectionHelper.SetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "txtDescription"), "Text", "A snippet");
			ReflectionHelper.SetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "cmbCategory"), "Text", settings.GetValue("DefaultCategory", "Snippets"));
			ReflectionHelper.SetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "cmbSubCategory"), "Text", settings.GetValue("DefaultSubCategory", "Default"));
			ReflectionHelper.SetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "chkHidden"), "Checked", settings.GetValue("DefaultHidden", false));
			ReflectionHelper.SetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "chkDropDown"), "Checked", settings.GetValue("DefaultDropDown", false));
			// The section is clamped to 1..7: a stored 0 becomes 1 and a stored 9 becomes 7.
			int section = settings.GetValue("DefaultSection", 1);
			section = Math.Max(section, 1);
			section = Math.Min(section, 7);
			ReflectionHelper.SetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "SliderSection"), "Value", new decimal(section));
			if (dialog.ShowDialog(Instances.DocumentEditor) == DialogResult.OK)
			{
				settings.SetValue("DefaultCategory", (string)ReflectionHelper.GetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "cmbCategory"), "Text"));
				settings.SetValue("DefaultSubCategory", (string)ReflectionHelper.GetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "cmbSubCategory"), "Text"));
				settings.SetValue("DefaultHidden", (bool)ReflectionHelper.GetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "chkHidden"), "Checked"));
				settings.SetValue("DefaultDropDown", (bool)ReflectionHelper.GetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "chkDropDown"), "Checked"));
				// The slider value is a decimal, so it is converted back to an int before being
				// stored.
				settings.SetValue("DefaultSection", Convert.ToInt32(ReflectionHelper.GetPropertyValue(ReflectionHelper.GetPropertyValue(dialog, "SliderSection"), "Value")));
				settings.WritePersistentSettings();
				// BaseGuid records the component type of obj, tying the user object to that type.
				GH_UserObject userObject = new GH_UserObject
				{
					Icon = dialog.ObjectIcon,
					Exposure = dialog.Exposure,
					BaseGuid = obj.ComponentGuid
				};
				// Takes the description from the dialog, then sets a default file path, captures
				// obj's state and writes the file, in that order.
				userObject.Description.CopyFrom(dialog.InstanceDescription);
				userObject.CreateDefaultPath(true);
				userObject.SetDataFromObject(obj);
				userObject.SaveToFile();
				return true;
			}
			return false;
		}
	}

}
