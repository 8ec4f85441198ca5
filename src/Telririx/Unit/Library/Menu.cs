/*
 * Classes that XmlSerializer can map to and from a menu document. Properties marked XmlAttribute
 * are written as attributes of their element, and the rest, including the public DefaultMenuPage
 * field, become child elements. A Menu nests a list of MenuPage elements and one
 * AttractConfiguration element, and a MenuItem nests a list of MenuItemOption elements. MenuPage
 * and AttractConfiguration have no members, so any content inside those elements is skipped when
 * reading.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telririx.Unit.Library
{
    public class Menu
    {
        [XmlAttribute]
        public String Id { get; set; }

        [XmlAttribute]
        public Boolean FullReport { get; set; }

        /// <summary>
        /// As an attribute, WhenChanged is written and read in the xs:dateTime text form.
        /// </summary>
        [XmlAttribute]
        public DateTime WhenChanged { get; set; }

        [XmlAttribute]
        public String Title { get; set; }

        [XmlAttribute]
        public string CategoryCode { get; set; }

        [XmlAttribute]
        public string DataportPrimaryCode { get; set; }

        [XmlAttribute]
        public string DataportCategoryCode { get; set; }

        /// <summary>
        /// BactaMenuStyle is an int attribute, so non-numeric text in the document makes
        /// deserialization fail.
        /// </summary>
        [XmlAttribute]
        public int BactaMenuStyle { get; set; }

        [XmlAttribute]
        public string BactaMenuVersion { get; set; }

        [XmlAttribute]
        public string ResourceRoot { get; set; }

        [XmlAttribute]
        public string GuiFile { get; set; }

        /// <summary>
        /// This is a field, not a property, but XmlSerializer still writes and reads it as a child
        /// element because it is public.
        /// </summary>
        public string DefaultMenuPage;

        public string MenuText { get; set; }

        public string BackgroundImage { get; set; }

        public string CollectButtonImage { get; set; }

        public string TransferButtonImage { get; set; }

        public string PayWithGptQrCodeImage { get; set; }

        public string SwfFile { get; set; }

        public List<MenuPage> MenuPages { get; set; }

        public AttractConfiguration AttractConfiguration { get; set; }
    }

    public class MenuPage
    {
    }

    public class AttractConfiguration
    {
    }

    public class MenuNavigationItem
    {
        [XmlAttribute]
        public string Id { get; set; }

        public string ButtonImage { get; set; }

        public string Action { get; set; }

        public string Tags { get; set; }
    }

    public class MenuItemOption
    {
        [XmlAttribute]
        public string Id { get; set; }

        public string Title { get; set; }

        public string AppId { get; set; }

        public string ButtonImage { get; set; }

        public string SashImage { get; set; }
    }

    public class MenuItem
    {
        [XmlAttribute]
        public String Id { get; set; }

        [XmlAttribute]
        public String Title { get; set; }

        [XmlAttribute]
        public String SelectedMenuItemOptionId { get; set; }

        public List<MenuItemOption> MenuItemOptions { get; set; }
    }
}
