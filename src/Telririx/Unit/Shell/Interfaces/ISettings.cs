/*
 * Settings are name-keyed, listed by section, read with a default and written by name. Edits are
 * applied, discarded or saved, WhenChanged is nullable, and the whole set loads from an XmlNode or
 * exports as an XmlDocument, with or without its body.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using Telririx.Models;

namespace Telririx.Unit.Shell.Interfaces {
	public interface ISettings {
		event System.EventHandler SettingsChanged;

		List<UnitSettingModel> GetItems(string section);

		UnitSettingModel CloneItem(string name);

		void ApplyChanges();
		
		void DiscardChanges();

		void SaveChanges();

		void Save();

		DateTime? WhenChanged {get;}

        void Load();

		void Remove(string name);

        void LoadXmlNode(System.Xml.XmlNode xmlNode);

        string Get(string name, string def);

		int Get(string name, int def);

        void Set(string name, string value);

		void Set(string name, object val);

		XmlDocument AsXmlDocument(bool includeBody);
    }
}
