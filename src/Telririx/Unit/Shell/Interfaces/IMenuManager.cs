/*
 * Renders a Menu as XML or text, exposes and clones the current menu, and replaces the configured
 * one.
 */
using System.Xml;

namespace Telririx.Unit.Shell.Interfaces {
	public interface IMenuManager {
		void Init();

		XmlDocument AsXmlDocument(Menu menu);

		string AsString(Menu menu);

		string MenuRoot {get;}

		Menu CurrentMenu {get;}

		Menu CloneCurrentMenu();

		void UpdateConfiguredMenu(Menu menu);

		string CurrentResourceRoot {get;}
	}
}
