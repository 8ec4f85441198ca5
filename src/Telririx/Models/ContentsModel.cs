/*
 * Holds the data models for XML-serialized content lists, editions, unit requests and unit
 * responses, along with two classes that parse unit settings from XmlNode elements.
 * UnitSettingModel.LoadXmlNode reads a setting's attributes and its Value child, and converts the
 * value text to string, bool or int according to the Type attribute. It then builds one
 * UnitSettingOptionModel per Option child, passing its own resolved Type so every option value is
 * parsed the same way. The remaining classes are plain property holders whose XML shape comes from
 * serializer attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Telririx.Models
{
    [Serializable]
    [XmlRoot("contents")]
    public class ContentsModel
    {
        /// <summary>
        /// Starts with an empty list so callers can add items without a null check.
        /// </summary>
        public ContentsModel()
        {
            Content = new List<ContentModel>();
        }

        /// <summary>
        /// Has no XmlElement attribute, so XmlSerializer names the wrapping element after the
        /// property.
        /// </summary>
        public List<ContentModel> Content { get; set; }
    }

    [Serializable]
    [XmlRoot("config")]
    public class ConfigModel
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlElement("model")]
        public string Model { get; set; }
    }

    [Serializable]
    [XmlRoot("content")]
    public class ContentModel
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("type")]
        public string Type { get; set; }

    }

    [Serializable]
    [XmlRoot("edition")]
    public class EditionModel
    {
        /// <summary>
        /// XmlElement on an array writes each item as its own contents element directly under
        /// edition, with no wrapping element.
        /// </summary>
        [XmlElement("contents")]
        public ContentModel[] Contents { get; set; }
    }

    public class Denomination
    {
        public int Value { get; set; }
        public int Credit { get; set; }
        public int CashboxPath { get; set; }
        public int DispenserPath { get; set; }
        public bool Disabled { get; set; }
    }

    public class UnitSettingModel
    {
        public string Name { get; set; }
        public Type Type { get; set; }
        public object Value { get; set; }
        public string Title { get; set; }
        public string Format { get; set; }
        public string Section { get; set; }

        public List<UnitSettingOptionModel> Options { get; set; }

        public UnitSettingModel()
        {
            Options = new List<UnitSettingOptionModel>();
        }

        /// <summary>
        /// Fills this setting from the node. Name is required, Title and Section are optional,
        /// Format defaults to String and Type defaults to System.String. A null node returns
        /// without changing anything.
        /// </summary>
        public void LoadXmlNode(XmlNode settingNode)
        {

            try
            {

                if (settingNode == null)
                    return;

                XmlAttribute nameAttribute = settingNode.Attributes["Name"];
                if (nameAttribute == null)
                    throw new Exception("Setting Name Missing");

                string name = nameAttribute.Value;
                string title = null;

                XmlAttribute titleAttribute = settingNode.Attributes["Title"];
                if (titleAttribute != null)
                    title = titleAttribute.Value;

                XmlAttribute typeAttribute = settingNode.Attributes["Type"];


                XmlAttribute formatAttribute = settingNode.Attributes["Format"];
                if (formatAttribute != null)
                {
                    Format = formatAttribute.Value;
                }
                else
                {
                    Format = "String";
                }

                // The Value child is required; if it is absent, reading its InnerText below throws
                // and the catch rethrows.
                XmlNode valueNode = settingNode.SelectSingleNode("Value");

                XmlAttribute sectionAttribute = settingNode.Attributes["Section"];
                if (sectionAttribute != null)
                {
                    Section = sectionAttribute.Value;
                }
                else
                {
                    Section = null;
                }

                // The Type attribute is resolved with Type.GetType; a name that does not resolve
                // yields null, and the instance creation below then throws.
                Type type = Type.GetType("System.String");
                if (typeAttribute != null)
                {
                    type = Type.GetType(typeAttribute.Value);
                }


                string valueString = valueNode.InnerText;
                object value;

                // Strings get an empty string because string has no parameterless constructor;
                // other types are default-constructed only so the is checks can pick a parser.
                // Example: Type System.Boolean creates false, matches bool, and Value text true
                // becomes true; System.Int32 with text 42 becomes 42; any other type is rejected.
                if (type == Type.GetType("System.String"))
                    value = string.Empty;
                else
                    value = Activator.CreateInstance(type);

                if (value is string)
                {
                    value = valueString;
                }
                else if (value is bool)
                {
                    value = bool.Parse(valueString);
                }
                else if (value is int)
                {
                    value = int.Parse(valueString);
                }
                else
                {
                    throw new Exception("Unsupported type");
                }


                // Name, Type, Value and Title are assigned only after parsing succeeds, whereas
                // Format and Section were already set above.
                Name = name;
                Type = type;
                Value = value;
                Title = title;

                XmlNode optionsNode = settingNode.SelectSingleNode("Options");
                if (optionsNode != null)
                {
                    XmlNodeList optionNodes = optionsNode.SelectNodes("Option");
                    foreach (XmlNode optionNode in optionNodes)
                    {
                        // Options receive the Type just assigned, so this loop must follow that
                        // assignment; each option's Value text is parsed with the setting's type.
                        UnitSettingOptionModel unitSettingOption = new UnitSettingOptionModel(Type);
                        unitSettingOption.LoadXmlNode(optionNode);
                        // Option names must be unique within a setting; a repeated name aborts the
                        // whole load.
                        if (Options.Any(o => o.Name == unitSettingOption.Name))
                            throw new Exception("Option " + unitSettingOption.Name + " already defined for setting " + Name);

                        Options.Add(unitSettingOption);
                    }

                }



            }
            catch
            {
                // Empties Options on any failure so no partial option list survives, then rethrows
                // the original exception with its stack trace.
                Options.Clear();
                throw;
            }


        }

    }

    [Serializable]
    [XmlRoot("UnitRequest")]
    public class UnitRequestModel
    {
        [XmlAttribute("UnitNo")]
        public string UnitNo { get; set; }
        public System.Xml.XmlDocument CoreSettings { get; set; }
    }

    [Serializable]
    [XmlRoot("UnitResponse")]
    public class UnitResponseModel
    {
        [XmlAttribute("ResponseCode")]
        public int ResponseCode { get; set; }
        public string ResponseText { get; set; }

        [XmlAttribute("UnitNo")]
        public string UnitNo { get; set; }
        public System.Xml.XmlDocument CoreSettings { get; set; }

    }

    public class UnitSettingOptionModel
    {
        /// <summary>
        /// The type used to parse the option's Value text, supplied by the owning setting.
        /// </summary>
        private Type _type;

        public string Name { get; set; }
        public string Title { get; set; }
        public object Value { get; set; }
        public string Data { get; set; }

        public UnitSettingOptionModel(Type type)
        {
            _type = type;
        }

        /// <summary>
        /// Follows the same steps as the setting parser: Name is required, Title and Data are
        /// optional, and the Value child is required. A null node leaves every property unset.
        /// </summary>
        public void LoadXmlNode(XmlNode optionNode)
        {
            try
            {

                if (optionNode == null)
                    return;


                XmlAttribute nameAttribute = optionNode.Attributes["Name"];
                if (nameAttribute == null)
                    throw new Exception("Option Name Missing");

                string name = nameAttribute.Value;
                string title = null;

                XmlAttribute titleAttribute = optionNode.Attributes["Title"];
                if (titleAttribute != null)
                    title = titleAttribute.Value;

                string data = null;

                XmlAttribute dataAttribute = optionNode.Attributes["Data"];
                if (dataAttribute != null)
                    data = dataAttribute.Value;


                string valueString = optionNode.SelectSingleNode("Value").InnerText;
                object value;

                // Uses the same conversion as the setting, accepting only string, bool and int;
                // for example, an option under an int setting with text 5 gets the boxed int 5.
                if (_type == Type.GetType("System.String"))
                    value = string.Empty;
                else
                    value = Activator.CreateInstance(_type);

                if (value is string)
                {
                    value = valueString;
                }
                else if (value is bool)
                {
                    value = bool.Parse(valueString);
                }
                else if (value is int)
                {
                    value = int.Parse(valueString);
                }
                else
                {
                    throw new Exception("Unsupported type");
                }


                // Properties change only after every read and parse has succeeded.
                Name = name;
                Value = value;
                Title = title;
                Data = data;

            }
            catch 
            {
 
                throw;
            }


        }


    }
}
