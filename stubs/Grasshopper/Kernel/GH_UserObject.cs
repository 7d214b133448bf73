// Stand-in for the host's user objects and settings: written for this project, not the host's code.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using GH_IO.Serialization;

namespace Grasshopper.Kernel
{
    /// <summary>Names and the category of an object.</summary>
    public class GH_InstanceDescription : IGH_InstanceDescription
    {
        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public Guid InstanceGuid { get; internal set; }

        public void CopyFrom(IGH_InstanceDescription other)
        {
            Name = other.Name;
            NickName = other.NickName;
            Description = other.Description;
            Category = other.Category;
            SubCategory = other.SubCategory;
        }
    }

    /// <summary>A saved object with its names, icon and archive, written as a user object file.</summary>
    public class GH_UserObject
    {
        GH_Archive m_data;

        public Bitmap Icon { get; set; }
        public GH_Exposure Exposure { get; set; }
        public Guid BaseGuid { get; set; }
        public GH_InstanceDescription Description { get; } = new GH_InstanceDescription();
        public string Path { get; set; }

        /// <summary>A path in the user object folder named after the object; unique: not an existing file.</summary>
        public void CreateDefaultPath(bool unique)
        {
            string folder = Folders.DefaultUserObjectFolder;
            string name = string.IsNullOrEmpty(Description.Name) ? "UserObject" : Description.Name;
            Path = System.IO.Path.Combine(folder, name + ".ghuser");
            for (int i = 1; unique && File.Exists(Path); i++)
                Path = System.IO.Path.Combine(folder, string.Format("{0} ({1}).ghuser", name, i));
        }

        public void SetDataFromObject(IGH_DocumentObject obj)
        {
            m_data = new GH_Archive();
            GH_DocumentIO.WriteObject(m_data.CreateTopLevelNode("Object"), obj);
        }

        public bool SaveToFile()
        {
            var archive = new GH_Archive();
            var chunk = archive.CreateTopLevelNode("UserObject");
            chunk.SetGuid("BaseID", BaseGuid);
            chunk.SetInt32("Exposure", (int)Exposure);
            chunk.SetString("Name", Description.Name ?? "");
            chunk.SetString("NickName", Description.NickName ?? "");
            chunk.SetString("Description", Description.Description ?? "");
            chunk.SetString("Category", Description.Category ?? "");
            chunk.SetString("SubCategory", Description.SubCategory ?? "");
            if (Icon != null) chunk.SetDrawingBitmap("Icon", Icon);
            chunk.SetString("Object", m_data == null ? "" : Convert.ToBase64String(m_data.Serialize_Binary()));
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
            return archive.WriteToFile(Path, true, false);
        }
    }

    /// <summary>Named settings, kept in a file of that name in the settings folder.</summary>
    public class GH_SettingsServer
    {
        readonly string m_path;
        readonly GH_Chunk m_values = new GH_Chunk("Settings");

        public GH_SettingsServer(string name)
        {
            m_path = System.IO.Path.Combine(Folders.SettingsFolder, name + ".settings");
            var archive = new GH_Archive();
            if (File.Exists(m_path) && archive.ReadFromFile(m_path))
            {
                var stored = archive.GetRootNode.FindChunk("Settings");
                if (stored != null) m_values = (GH_Chunk)stored;
            }
        }

        /// <summary>
        /// Only string, bool and int values can be read or set in this stub, and
        /// WritePersistentSettings saves only those kinds. The host's settings server also takes
        /// other kinds, such as double.
        /// </summary>
        public string GetValue(string key, string defaultValue) { return m_values.ItemExists(key) ? m_values.GetString(key) : defaultValue; }
        public bool GetValue(string key, bool defaultValue) { return m_values.ItemExists(key) ? m_values.GetBoolean(key) : defaultValue; }
        public int GetValue(string key, int defaultValue) { return m_values.ItemExists(key) ? m_values.GetInt32(key) : defaultValue; }

        public void SetValue(string key, string value) { m_values.SetString(key, value); }
        public void SetValue(string key, bool value) { m_values.SetBoolean(key, value); }
        public void SetValue(string key, int value) { m_values.SetInt32(key, value); }

        public void WritePersistentSettings()
        {
            var archive = new GH_Archive();
            var chunk = archive.CreateTopLevelNode("Settings");
            foreach (var item in m_values.Items)
            {
                if (item.Value is string) chunk.SetString(item.Name, (string)item.Value);
                else if (item.Value is bool) chunk.SetBoolean(item.Name, (bool)item.Value);
                else if (item.Value is int) chunk.SetInt32(item.Name, (int)item.Value);
            }
            Directory.CreateDirectory(Folders.SettingsFolder);
            archive.WriteToFile(m_path, true, false);
        }
    }
}
