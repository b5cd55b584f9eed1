/*
 * Converts adventure command files between XML text, AES-encrypted bytes and AdvCommandFile or
 * AdvCommonSettings objects. The XML has a root whose file attribute equals FILE_ID, an info
 * element whose children each carry a value attribute, and a command element whose children are
 * commands. Each command is named by its element name, with its arguments as attributes.
 * TryReadFile looks for that marker and otherwise treats the file as encrypted bytes, which
 * ByteToXml decrypts before the same parsing. XmlToByte is the reverse of ByteToXml, and Write
 * stores ToXml output as plain text. Parsers catch their own errors and return an empty file or
 * null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Text;

namespace Jallalio.Adv
{
    /// <summary>
    /// CommandFileクラスのファイル読み書き処理
    /// </summary>
    public class AdvCommandIO
    {
        /// <summary>
        /// ToXml writes this as the root's file attribute, and IsJallalioAdvXml checks it to tell
        /// plain XML from encrypted content.
        /// </summary>
        private static readonly string FILE_ID = "spyceadvfile";

        /// <summary>
        /// コマンド解析を試み、だめなら暗号解除して返す
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static AdvCommandFile TryReadFile(string filePath)
        {
            // The file is read as text first to test for the marker. Encrypted content fails to
            // parse, so IsJallalioAdvXml returns false and the file is read again as raw bytes.
            var txt = System.IO.File.ReadAllText(filePath);
            if (IsJallalioAdvXml(txt))
            {
                return ReadXml(txt);
            }

            var bytes = System.IO.File.ReadAllBytes(filePath);
            return ReadXml(bytes);
        }

        /// <summary>
        /// Bytes→CommonSettings
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static AdvCommonSettings ReadCommonSettings(byte[] bytes)
        {
            // Decryption runs before the string overload's try block, so exceptions from ByteToXml
            // reach the caller.
            return ReadCommonSettings(ByteToXml(bytes));
        }

        /// <summary>
        /// XML→CommonSettings
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        public static AdvCommonSettings ReadCommonSettings(string xmlString)
        {
            var commonSettings = new AdvCommonSettings();
            try
            {
                var xmlDoc = new XmlDocument();
                // A null XmlResolver keeps the document from fetching external entities or DTDs.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlString);

                var root = xmlDoc.DocumentElement;
                // Only children of the command element are read here; the info section is ignored.
                var command = root["command"];

                var childNodes = command.ChildNodes;
                for (int i = 0; i < childNodes.Count; i++)
                {
                    var node = childNodes[i];
                    var commandName = AdvCommand.StrToName(node.Name);

                    var nodeAttr = new Dictionary<string, string>();
                    for (int n = 0; n < node.Attributes.Count; n++)
                    {
                        var nodeAttribute = node.Attributes[n];
                        nodeAttr.Add(nodeAttribute.Name, nodeAttribute.Value);
                    }

                    // Raw attributes are turned into typed args by AdvCommandArgs.Create, and each
                    // case below casts them to its own type.
                    var commandArg = AdvCommandArgs.Create(commandName, nodeAttr);

                    // Commands other than these three are parsed and then discarded.
                    switch (commandName)
                    {
                        case AdvCommandDefine.CommandName.load_cue_sheet:
                            {
                                var settings = new AdvCommonLoadCueSheetSettings();
                                var args = commandArg as AdvCommandDefine.load_cue_sheet;
                                settings.SheetName = args.cue_sheet;
                                commonSettings.CueSheetList.Add(settings);
                            }
                            break;

                        case AdvCommandDefine.CommandName.Position:
                            {
                                var settings = new AdvCommonPositionSettings();
                                var args = commandArg as AdvCommandDefine.Position;
                                settings.Position = new Vector2(args.x, args.y);
                                // Only the first setting for a position_id is kept; later ones
                                // with the same id are ignored.
                                if (!commonSettings.PositionSettings.ContainsKey(args.position_id))
                                {
                                    commonSettings.PositionSettings.Add(args.position_id, settings);
                                }
                            }
                            break;

                        case AdvCommandDefine.CommandName.CharSetting:
                            {
                                var args = commandArg as AdvCommandDefine.CharSetting;
                                // A CharSetting without a name is skipped; this break leaves the
                                // switch.
                                if (string.IsNullOrEmpty(args.char_name))
                                    break;

                                var settings = new AdvCommonCharacterSettings();
                                settings.IconId = args.icon_id;
                                settings.IconBackground = args.icon_bg;
                                // Unlike positions, a repeated char_name makes Add throw, and the
                                // catch below then returns null for the whole settings.
                                commonSettings.CharacterSettings.Add(args.char_name, settings);
                            }
                            break;
                    }
                }

                return commonSettings;
            }
            catch (Exception e)
            {
                // Any failure logs the exception and returns null rather than partly filled
                // settings.
                Debug.LogError(e);
                return null;
            }
        }

        #region XMLとして書き出し。

        /// <summary>
        /// コマンドファイル全体を読み込む
        /// </summary>
        /// <param name="filePath">File path.</param>
        public static AdvCommandFile LoadCommandFile(string filePath)
        {
            // A missing file gives an empty AdvCommandFile. Only plain XML is parsed here;
            // encrypted content makes ReadXml return an empty file.
            if (!System.IO.File.Exists(filePath))
                return new AdvCommandFile();

            return ReadXml(System.IO.File.ReadAllText(filePath));
        }

        /// <summary>
        /// コマンドファイル全体をXMLで書き込む
        /// </summary>
        /// <param name="path"></param>
        /// <param name="commandFile"></param>
        public static void Write(string path, AdvCommandFile commandFile)
        {
            // With a null or empty path nothing is written.
            if (string.IsNullOrEmpty(path))
                return;

            string xmlString = ToXml(commandFile);
            System.IO.File.WriteAllText(path, xmlString);
        }

        /// <summary>
        /// 専用のXMLか
        /// </summary>
        /// <param name="commandXml"></param>
        /// <returns></returns>
        public static bool IsJallalioAdvXml(string commandXml)
        {
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(commandXml);

                var adv = xmlDoc.DocumentElement;
                // A missing file attribute, or text that is not XML, throws, and the catch turns
                // that into false.
                return adv.Attributes["file"].Value == FILE_ID;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The key and IV are rebuilt from UTF-8 text on each access. Both directions use the same
        /// fixed pair, so the same XML always encrypts to the same bytes, and only ByteToXml with
        /// these values can read the output.
        /// </summary>
        static byte[] EncryptKey
        {
            get { return Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_AES_KEY____"); }
        }

        static byte[] EncryptIV
        {
            get { return Encoding.UTF8.GetBytes("REPLACE_16B_IV__"); }
        }

        public static byte[] XmlToByte(string commandXml)
        {
            byte[] strBuffer = Encoding.UTF8.GetBytes(commandXml);

            // AesManaged's default mode and padding are used for both encryption and decryption.
            using (var aes = new AesManaged())
            using (var aesEncryptor = aes.CreateEncryptor(EncryptKey, EncryptIV))
            using (var encryptStream = new MemoryStream())
            using (var cryptStream = new CryptoStream(encryptStream, aesEncryptor, CryptoStreamMode.Write))
            {
                cryptStream.Write(strBuffer, 0, strBuffer.Length);
                // FlushFinalBlock writes the final padded block. Without it, ToArray would return
                // output missing its last block.
                cryptStream.FlushFinalBlock();
                return encryptStream.ToArray();
            }
        }

        public static string ByteToXml(byte[] bytes)
        {
            using (var aes = new AesManaged())
            using (var decryptor = aes.CreateDecryptor(EncryptKey, EncryptIV))
            using (var bytesStream = new MemoryStream(bytes))
            using (var decryptedStream = new MemoryStream())
            using (var cryStream = new CryptoStream(bytesStream, decryptor, CryptoStreamMode.Read))
            {
                // Decrypted data is read in 2048-byte chunks until Read returns 0.
                while (true)
                {
                    byte[] buffer = new byte[2048];
                    int decryptedLength = cryStream.Read(buffer, 0, buffer.Length);
                    if (decryptedLength <= 0)
                        break;
                    decryptedStream.Write(buffer, 0, decryptedLength);
                }
                // Decoding uses UTF-8 to match the encoding used in XmlToByte.
                return Encoding.UTF8.GetString(decryptedStream.ToArray());
            }
        }

        /// <summary>
        /// XMLを読み込んでCommandFileクラスで取得する
        /// </summary>
        /// <param name="commandBytes"></param>
        /// <returns></returns>
        public static AdvCommandFile ReadXml(byte[] commandBytes)
        {
            return ReadXml(ByteToXml(commandBytes));
        }

        /// <summary>
        /// XMLを読み込んでCommandFileクラスで取得する
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static AdvCommandFile ReadXml(string xml)
        {
            try
            {
                var commandFile = new AdvCommandFile();

                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xml);

                var root = xmlDoc.DocumentElement;
                // Both the info and command elements must be present. If either is missing, the
                // null access throws and the catch returns an empty file.
                var info = root["info"];

                var childNodes = info.ChildNodes;
                for (int i = 0; i < childNodes.Count; i++)
                {
                    var node = childNodes[i];
                    var value = node.Attributes["value"];
                    // An info child without a value attribute, or a repeated info name, throws
                    // here and empties the whole result.
                    commandFile.Info.Add(node.Name, value.Value);
                }

                var command = root["command"];

                childNodes = command.ChildNodes;
                for (int i = 0; i < childNodes.Count; i++)
                {
                    var node = childNodes[i];

                    var nodeAttr = new Dictionary<string, string>();
                    for (int n = 0; n < node.Attributes.Count; n++)
                    {
                        var nodeAttribute = node.Attributes[n];
                        nodeAttr.Add(nodeAttribute.Name, nodeAttribute.Value);
                    }

                    // The command name and raw attributes go to AdvCommandData unconverted.
                    commandFile.Commands.Add(new AdvCommandData(node.Name, nodeAttr));
                }

                return commandFile;
            }
            catch
            {
                // Any error gives an empty file, which can only be told apart by HasCommand being
                // false.
                return new AdvCommandFile();
            }
        }

        /// <summary>
        /// CommandFileクラスをXMLにして取得する
        /// </summary>
        /// <param name="commandFile"></param>
        /// <returns></returns>
        public static string ToXml(AdvCommandFile commandFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));

            var adv = doc.CreateElement("adv");
            // This marker is what lets TryReadFile and IsJallalioAdvXml recognise plain output.
            adv.SetAttribute("file", FILE_ID);
            var command = doc.CreateElement("command");

            var xInfo = doc.CreateElement("info");
            foreach(var v in commandFile.Info)
            {
                var e = doc.CreateElement(v.Key);
                e.SetAttribute("value", v.Value);
                xInfo.AppendChild(e);
            }

            // Info is placed before command in the output. ReadXml looks both up by name, so their
            // order does not matter when reading.
            doc.AppendChild(adv);
            adv.AppendChild(xInfo);
            adv.AppendChild(command);

            //指定したコマンドの要素を作成、属性付与
            for (int i=0;i<commandFile.Commands.Count;i++)
            {
                var commandData = commandFile.Commands[i];
                // The element name is the enum name, which ReadXml passes back to AdvCommandData
                // as the command name.
                var xmlCommand = doc.CreateElement(commandData.Name.ToString());
                command.AppendChild(xmlCommand);

                var valueList = commandData.Args.GetAllValue();
                if (valueList != null)
                {
                    foreach (var value in valueList)
                    {
                        // Null or empty argument values are dropped, so they are absent after a
                        // write and read.
                        if (string.IsNullOrEmpty(value.Value))
                            continue;

                        xmlCommand.SetAttribute(value.Key, value.Value);
                    }
                }
            }

            string xmlString = string.Empty;
            // The document is saved into a string; Write then stores it with File.WriteAllText.
            using (var sw = new StringWriter())
            {
                doc.Save(sw);
                xmlString = sw.ToString();
            }

            return xmlString;
        }

        #endregion
    }
}
