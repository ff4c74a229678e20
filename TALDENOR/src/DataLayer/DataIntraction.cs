/*
 * Loads and saves the device list XML file, keeping reads and writes of it apart. LoadXMLFile
 * takes a lock shared with saving, calls LoadXML and returns null on failure. LoadXML reads the
 * file and sets its Version attribute to the app version in memory; if the device file is missing,
 * it first writes an empty DataRoot file. DeleteMobileProfile removes a Device node from the
 * cached document held by CacheFactory and passes it to StartSaveXMLFileThread. That method waits
 * for any earlier save thread, then starts a new thread that runs SaveXml on a copy of the
 * document.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Threading;
using TALDENOR.ErrorHandling;
using TALDENOR.CommonClasses;
namespace TALDENOR.DataLayer
{
    /// <summary>
    /// Performs all the user data transactions like loading, saving, deleting, updating files.
    /// </summary>
    public class DataIntraction
    {
        #region Events and Delegates.

        /// <summary>
        /// Built once in the constructor and reused for every new save thread.
        /// </summary>
        ParameterizedThreadStart _thrdsaveUserData = null;

        #endregion

        #region Variables
        /// <summary>
        /// Holds the latest save thread, which is replaced on each save because a Thread object can
        /// only be started once.
        /// </summary>
        Thread _threadWriteXML;
        static DataIntraction dataIntraction = new DataIntraction();
        /// <summary>
        /// Static lock taken by both LoadXMLFile and SaveXml, so the file is never read while a
        /// save is writing it.
        /// </summary>
        static object objLocker = new object();

        /// <summary>
        /// Gets the instance of this class. (Implemented using singleton design pattern.)
        /// </summary>
        public static DataIntraction Instance
        {
            get
            {
                return dataIntraction;
            }
        }
        #endregion

        /// <summary>
        ///  Constructor of Data Intraction. Initialises Thread object with SaveXml delegate.
        /// </summary>
        public DataIntraction()
        {
            _thrdsaveUserData = (SaveXml);
            // An unstarted thread is made here so that the IsAlive check in StartSaveXMLFileThread
            // has an object before the first save.
            _threadWriteXML = new Thread(_thrdsaveUserData);
        }

        #region Public Functions

        public XmlDocument LoadXMLFile(string XMLFileName)
        {
            // With Timeout.Infinite this waits until the lock is free and then returns true, so
            // the body runs.
            if (System.Threading.Monitor.TryEnter(objLocker, Timeout.Infinite))
            {
                try
                {
                    return LoadXML(XMLFileName);
                }
                catch (IOException)
                {
                    // An IOException that reaches here gets one more attempt after a 25 ms pause;
                    // if that also fails, it is logged and the method falls through to return
                    // null.
                    System.Threading.Thread.Sleep(25);

                    try
                    {
                        return LoadXML(XMLFileName);
                    }
                    catch (Exception ex)
                    {
                        ExceptionLogger.AppendToLog(ex);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionLogger.AppendToLog(ex);
                }
                finally
                {
                    System.Threading.Monitor.Exit(objLocker);
                }
            }
            return null;
        }

        /// <summary>
        /// Function is used to save or update XML Document to XML file. The function gets called from a seperate thread.
        /// </summary>
        /// <param name="objXml"> </param>
        private void SaveXml(object objXml)
        {
            XmlDocument tempXml = objXml as XmlDocument;
            // Waits on the same lock as LoadXMLFile, so a load started during a save waits until
            // the file is written.
            if (System.Threading.Monitor.TryEnter(objLocker, Timeout.Infinite))
            {
                try
                {
                    // Writes the whole document over the device file, whatever its current
                    // contents.
                    tempXml.Save(CommonDataFunctions.DeviceFile);
                }
                catch (IOException ex)
                {
                    ExceptionLogger.AppendToLog(ex);
                }
                catch (Exception ex)
                {
                    ExceptionLogger.AppendToLog(ex);
                }
                finally
                {
                    System.Threading.Monitor.Exit(objLocker);
                }
            }
        }
               
           
        /// <summary>
        /// Delets a user profile based on the partnership address.
        /// </summary>
        /// <param name="address">Address of the partner.</param>
        /// <returns>True if deletion was successful else false.</returns>
        public bool DeleteMobileProfile(string address)
        {
            bool result = false;
            XmlNode nodeToDelete = null;
            // The shared cache document, set by RestoreData.LoadCacheData; it must be loaded
            // before this call.
            XmlDocument doc = CacheFactory.XmlDevicesListDocument;
            if (doc.DocumentElement != null)
            {
                XmlElement root = doc.DocumentElement;
                XmlNodeList deviceNodeList = doc.SelectNodes("DataRoot/Device");
                // An address containing an apostrophe is wrapped in double quotes so the XPath
                // literal stays valid. For example, 00:1A becomes '00:1A' and A'1 becomes "A'1".
                string addressLiteral = (address != null && address.Contains("'")) ? "\"" + address + "\"" : "'" + address + "'";
                // Only the first Device whose Address matches is removed.
                nodeToDelete = doc.SelectSingleNode("DataRoot/Device[@Address=" + addressLiteral + "]");
                if (nodeToDelete != null)
                {
                    root.RemoveChild(nodeToDelete);
                    result = true;
                    // The save runs in the background, so a true result means the node left the
                    // cache, not that the file is already written.
                    StartSaveXMLFileThread(doc);
                }
            }
            return result;
        }

        #endregion



        /// <summary>
        /// Starts a background save of the given document to the device file, one save at a time.
        /// </summary>
        public void StartSaveXMLFileThread(XmlDocument xDocUser)
        {
            // An earlier save ends first, so the saves reach the file in the order they are asked.
            if (_threadWriteXML.IsAlive)
            {
                _threadWriteXML.Join();
            }
            // After the join the previous thread has ended, or was never started, so a new thread
            // is created for this save.
            if (_threadWriteXML.ThreadState != System.Threading.ThreadState.Running &&
                _threadWriteXML.ThreadState != System.Threading.ThreadState.AbortRequested &&
                _threadWriteXML.ThreadState != System.Threading.ThreadState.StopRequested &&
                _threadWriteXML.ThreadState != System.Threading.ThreadState.WaitSleepJoin)
            {
                _threadWriteXML = new Thread(_thrdsaveUserData);
                _threadWriteXML.Name = "WriteXML" + System.DateTime.Now.ToLongDateString();
                // The save thread runs in a single-threaded apartment.
                _threadWriteXML.SetApartmentState(ApartmentState.STA);
                // The thread saves a copy, so changes made to the document meanwhile do not meet the writing.
                _threadWriteXML.Start(xDocUser.Clone());
            }
        }

        /// <summary>
        /// Load the XML file based on the path and filename.
        /// </summary>
        /// <param name="XMLFileName">Path of the file to be loaded.</param>
        /// <returns>Returns XMLDocument object.</returns>
        private XmlDocument LoadXML(string XMLFileName)
        {
            // An empty file name gives null without touching the disk.
            if (XMLFileName.Length > 0)
            {
                XmlDocument docResult = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ConformanceLevel = ConformanceLevel.Auto;
                XmlReader xReaderFile = null;
                // This reader is only used to reload a file that has just been created in the
                // missing-file branch.
                XmlTextReader xReader = new XmlTextReader(XMLFileName);
                xReader.XmlResolver = null;
                try
                {
                   
                    if (File.Exists(XMLFileName))
                    {
                        xReaderFile = XmlReader.Create(XMLFileName, settings);
                        docResult.Load(xReaderFile);

                        XmlElement rootNode = docResult.DocumentElement;
                        if (rootNode != null)
                        {
                            // A changed Version is corrected only in the returned document; the
                            // file keeps its old value until the next save.
                            XmlElement dataRootNode = rootNode.SelectSingleNode("/DataRoot") as XmlElement;

                            // A root other than DataRoot, or a root without a Version attribute,
                            // throws here, and the general catch below turns that into a null
                            // result.
                            XmlAttribute attVersion = dataRootNode.Attributes["Version"];
                            if (!attVersion.Value.Equals(CommonClass.AppVersion))
                            {                               
                                    attVersion.Value = CommonClass.AppVersion;
                                
                            }
                        }
                    }
                    else
                    {
                        StringBuilder sbFileData = new StringBuilder();
                        string version;
                        // Default content exists only for the device file. For any other missing
                        // name the string stays empty, nothing is written, and a document with no
                        // root is returned.
                        if (XMLFileName.Contains(Path.GetFileName(CommonDataFunctions.DeviceFile)))
                        {
                            version = CommonClass.AppVersion;
                            sbFileData.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><DataRoot Version=\"" + version + "\">");
                            sbFileData.Append("</DataRoot>");
                        }

                        string strResult = sbFileData.ToString();
                        if (strResult.Length > 0)
                        {
                            // After the new file is written, the document is loaded again from
                            // disk through xReader.
                            docResult.LoadXml(strResult);
                            CreateXMLFile(XMLFileName, strResult);
                            docResult.Load(xReader);
                        }
                    }
                }
                catch (XmlException xc)
                {
                    ExceptionLogger.AppendToLog(xc);
                    // A null result tells LoadXMLFile and its callers that the file could not be
                    // read.
                    docResult = null;
                }
                catch (Exception ex)
                {
                    ExceptionLogger.AppendToLog(ex);
                    docResult = null;
                }
                finally
                {
                    // Both readers are closed here so the file is released even when loading
                    // fails.
                    if (xReaderFile != null)
                    {
                        xReaderFile.Close();
                    }
                    if (xReader != null)
                    {
                        xReader.Close();
                    }
                }
                return docResult;
            }
            return null;
        }

        /// <summary>
        /// Function creates the XML file for the passed data
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileContent"></param>
        private void CreateXMLFile(string fileName, string fileContent)
        {
            // FileMode.Create empties an existing file before writing.
            FileStream fs = new FileStream(fileName, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            try
            {
                sw.Write(fileContent);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closing the writer flushes its buffered text to the stream before the stream is
                // closed.
                sw.Close();
                fs.Close();
                sw.Dispose();
                fs.Dispose();
            }
        }


       

       
    }

}
