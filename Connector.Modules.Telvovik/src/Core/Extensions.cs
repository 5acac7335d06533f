/*
 * Provides three helpers. One fills a WinForms combo box from the supported values of an enum,
 * labelled by their Description attributes. One writes TelvovikSettings to an XML file. One adds a
 * buyer acceptance block to a document's XML and returns the new bytes. They share only the name
 * constants below. Both the save and the document update log errors and swallow them, so callers
 * never see an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Syletro.Eds.Api;

#pragma warning disable S112
#pragma warning disable S3776
#pragma warning disable S4784

namespace Connector.Modules.Telvovik.Core
{
    /// <summary>
    /// Класс методов расширений.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Element and attribute names written into the document; only UpdateTitle uses them.
        /// </summary>
        private const string FirstName = "Имя";
        private const string Fullname = "ФИО";
        private const string LastName = "Фамилия";
        private const string MiddleName = "Отчество";
        private const string NodeAcceptancePerson = "СвЛицПрин";
        private const string NodeBuyerRepresentative = "РабОргПок";
        private const string NodeType = "element";
        private const string PowersBase = "ОснПолн";
        private const string TitleUpd = "Должность";

        /// <summary>
        /// When no node matches this path, UpdateTitle builds its new elements but never attaches
        /// them, so it returns the document unchanged.
        /// </summary>
        private const string XpathUpd = "//ИнфПок/СодФХЖ4/СвПрин";

        /// <summary>
        /// Выбор перечисления значения.
        /// </summary>
        /// <typeparam name="T">Тип данных.</typeparam>
        /// <param name="comboBox">Комбобокс.</param>
        /// <param name="selection">Выбранное значение.</param>
        /// <param name="supported">Поддерживаемые значения.</param>
        public static void BindEnumToCombobox<T>(this ComboBox comboBox, string selection, HashSet<T> supported)
        {
            // Distinct drops enum aliases that share a value, and only members of supported are
            // kept, in Enum.GetValues order.
            var options = Enum.GetValues(typeof(T)).Cast<T>().Distinct()
                .Where(supported.Contains).Select(value =>
                {
                    // Looks up the field by the value's name; a value without a
                    // DescriptionAttribute is shown by its name instead.
                    var description = (value.GetType().GetField(value.ToString())
                            .GetCustomAttribute(typeof(DescriptionAttribute)) as DescriptionAttribute)
                        ?.Description;
                    return new { Description = description ?? value.ToString(), Value = value };
                }).ToList();

            // The anonymous type's Description and Value property names must match the
            // DisplayMember and ValueMember strings.
            comboBox.DataSource = options;
            comboBox.DisplayMember = "Description";
            comboBox.ValueMember = "Value";

            // The selection is compared with the enum name, not its description. Since values are
            // distinct, at most one item matches; with no match the default selection stays.
            foreach (var selectedItem in options.Where(opts => opts.Value.ToString() == selection))
            {
                comboBox.SelectedItem = selectedItem;
            }
        }

        /// <summary>
        /// Сохранение настроек.
        /// </summary>
        /// <param name="settings">Настройки.</param>
        /// <param name="settingPath">Путь к файлу.</param>
        public static void SaveSettings(this TelvovikSettings settings, string settingPath)
        {
            try
            {
                // StreamWriter overwrites any existing file at settingPath.
                using (var file = new StreamWriter(settingPath))
                {
                    var overrides = new XmlSerializer(typeof(TelvovikSettings));
                    // An empty namespaces object keeps the serializer from adding the default xsi
                    // and xsd declarations.
                    var ns = new XmlSerializerNamespaces();
                    overrides.Serialize(file, settings, ns);
                    Logger.Write("Настройки модуля сохранены успешно.");
                }
            }
            catch (Exception e)
            {
                // Failure is only logged; the caller cannot tell that nothing was saved.
                Logger.Write("Ошибка сохранения настроек в xml.", e);
            }
        }

        /// <summary>
        /// Обновление УПД.
        /// </summary>
        /// <param name="updTicket">Данные УПД.</param>
        /// <param name="user">Информация о сертификате.</param>
        /// <returns>Обновленный УПД.</returns>
        public static byte[] UpdateTitle(this FileContent updTicket, User user)
        {
            // Stays null on any exception, so null signals failure to the caller.
            byte[] updData = null;
            try
            {
                // A null XmlResolver on the document and the reader stops external resources such
                // as DTDs from being resolved while loading.
                var ucdDocument = new XmlDocument { XmlResolver = null };
                using (var memStream = new MemoryStream(updTicket.Content))
                {
                    var readerSettings = new XmlReaderSettings { XmlResolver = null };
                    using (var reader = XmlReader.Create(memStream, readerSettings))
                    {
                        ucdDocument.Load(reader);
                    }
                }
                // Attributes are added in the order Фамилия, Имя, Отчество. Отчество is added only
                // when non-empty, so a person with no middle name gets two attributes.
                var upd = ucdDocument.CreateNode(NodeType, Fullname, string.Empty);
                var firstNameNode = ucdDocument.CreateAttribute(FirstName);
                var lastNameNode = ucdDocument.CreateAttribute(LastName);
                var middleName = ucdDocument.CreateAttribute(MiddleName);
                firstNameNode.Value = user.Person.FirstName;
                lastNameNode.Value = user.Person.LastName;
                middleName.Value = user.Person.MiddleName;
                upd.Attributes?.SetNamedItem(lastNameNode);
                upd.Attributes?.SetNamedItem(firstNameNode);
                if (!string.IsNullOrEmpty(middleName.Value))
                {
                    upd.Attributes?.SetNamedItem(middleName);
                }

                var infPok = ucdDocument.SelectSingleNode(XpathUpd);
                // Builds the nesting СвЛицПрин > РабОргПок > ФИО under the matched node. РабОргПок
                // carries Должность from user.Title and ОснПолн from the fixed default authority.
                var acceptancePerson = ucdDocument.CreateNode(NodeType, NodeAcceptancePerson, string.Empty);
                infPok?.AppendChild(acceptancePerson);
                var buyerRepresentative = ucdDocument.CreateNode(NodeType, NodeBuyerRepresentative, string.Empty);
                acceptancePerson.AppendChild(buyerRepresentative);
                buyerRepresentative.AppendChild(upd);
                var titleUpd = ucdDocument.CreateAttribute(TitleUpd);
                titleUpd.Value = user.Title;
                buyerRepresentative.Attributes?.SetNamedItem(titleUpd);
                var ofPoln = ucdDocument.CreateAttribute(PowersBase);
                ofPoln.Value = TelvovikSettings.AuthorityDefault;
                buyerRepresentative.Attributes?.SetNamedItem(ofPoln);
                using (var memStream = new MemoryStream())
                {
                    ucdDocument.Save(memStream);
                    // ToArray copies only the written bytes, not the whole stream buffer.
                    updData = memStream.ToArray();
                }
            }
            catch (Exception e)
            {
                // The file name is logged so the failing document can be identified.
                Logger.Write(@"Ошибка обновление данных титула покупателя [" + updTicket.Filename + "].", e);
            }
            return updData;
        }
    }
}
