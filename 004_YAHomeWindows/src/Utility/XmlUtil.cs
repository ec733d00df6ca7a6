/*
 * Serializes and deserializes objects with XmlSerializer, with Save and both Load overloads
 * sharing one static lock, so calls within this process run one at a time. Save writes a .tmp file
 * in UTF-8 without a byte order mark and then swaps it in. When the target already exists, the
 * swap goes through FileUtil.Replace with a .bak path; otherwise the temp file is moved into
 * place. Errors are logged and come back as false or null instead of being thrown.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using YALog;

namespace YAHomeWindows.Utility
{
    public class XmlUtil
    {
        //
        // object to xml
        //
        public static bool Save<T>(string xmlFilePath, T data)
        {
            bool result = false;
            // Holding the lock through the swap keeps a Load in this process from running while
            // the file is being replaced.
            lock (lockObj)
            {
                try
                {
                    // 1. 一時ファイルに保存
                    string tmpFilePath = xmlFilePath + ".tmp";

                    //文字エンコードのオブジェクトを作成
                    UTF8Encoding utf8n = new UTF8Encoding(/*encoderShouldEmitUTF8Identifier*/ false);

                    // Writing to a separate file first means a serialization error leaves the
                    // existing XML untouched. Passing false for append overwrites any leftover
                    // .tmp.
                    using (StreamWriter sw = new StreamWriter(tmpFilePath, false, utf8n))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        serializer.Serialize(sw, data);
                        sw.Flush();
                    }

                    // 2. ファイルの更新前処理
                    string orgFilePath = xmlFilePath ?? "";
                    // Backup path handed to FileUtil.Replace when an existing file is replaced.
                    string backFilePath = xmlFilePath + ".bak";

                    // 3. ファイルの更新
                    if (File.Exists(orgFilePath))
                    {
                        FileUtil.Replace(tmpFilePath, orgFilePath, backFilePath);
                    }
                    else
                    {
                        // Reached only when no file exists yet, which File.Move needs because it
                        // fails on an existing destination.
                        File.Move(tmpFilePath, orgFilePath);
                    }
                    // Set only after the swap completes; any exception before this point leaves
                    // false.
                    result = true;
                }
                catch (Exception ex)
                {
                    AppLog.Instance.Error(ex);
                }
            }  // lock
            return result;
        }

        //
        // load xml file (file path)
        //
        public static T Load<T>(string xmlFilePath) where T : class
        {
            // For the class-constrained T, this is null, which is what callers get on any failure.
            T result = default(T);
            lock (lockObj)
            {
                try
                {
                    //文字エンコードのオブジェクトを作成
                    UTF8Encoding utf8n = new UTF8Encoding(/*encoderShouldEmitUTF8Identifier*/ false);

                    // The encoding is used when the file has no byte order mark, since
                    // StreamReader still detects one if present.
                    using (StreamReader sr = new StreamReader(xmlFilePath, utf8n))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        // The "as" cast yields null rather than throwing if the result is not a T.
                        result = serializer.Deserialize(sr) as T;
                        // Returning from inside the using and the lock still disposes the reader
                        // and releases the lock.
                        return result;
                    }
                }
                catch (System.Exception ex)
                {
                    AppLog.Instance.Error(ex);
                }
            }  // lock
            return result;
        }

        //
        // load xml file (file stream reader)
        //
        public static T Load<T>(StreamReader xmlFileStream) where T : class
        {
            T result = default(T);
            lock (lockObj)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    // Reads from the reader's current position, so it must be positioned at the
                    // start of the XML.
                    result = serializer.Deserialize(xmlFileStream) as T;
                    return result;
                }
                catch (System.Exception ex)
                {
                    AppLog.Instance.Error(ex);
                }
            }  // lock
            return result;
        }

        /// <summary>
        /// A static field in a non-generic class, so one lock covers every T and every file path.
        /// </summary>
        private static readonly object lockObj = new object();
    }
}
