/*
 * Reads a PFC mailbox container and reports its mailbox, folders and mails through the reader
 * interfaces' events. Scan checks the file header and collects the index table of record offsets.
 * It then splits the records into folder and mail nodes, groups the mails under their parent
 * folder, and raises a mailbox event, then one folder event per folder with its built path.
 * GetFolderItems and GetMail later seek back into the same open stream by record index. They parse
 * each mail record's header block and sub-blocks into a one-row DataTable, map that row onto a
 * Mail with its attachments, optionally filter it and write an EML, and raise events. Because the
 * offset list, dictionaries and stream live in fields, Scan must run before any item call, and
 * every long loop checks a stop flag set by StopProcess.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;

using log4net;
using System.IO.Compression;
using System.Globalization;
using System.Text;
using System.Data;
using TORTEZA.MessagingHelper;

namespace PrinoVex.Recovery.PfcFileReader
{
    /// <summary>
    /// Each instance is bound to one source path and keeps that file open from Scan onward, so its
    /// members work only in the order Scan, then item retrieval.
    /// </summary>
    internal class PFCReader : IReader2, IReader
    {

        #region other private variables

        /// <summary>
        /// Backing field for m_ReaderGuid; its string form becomes m_strReaderID, which starts
        /// every mailbox, folder and mail ID and every generated EML name.
        /// </summary>
        internal Guid m_Guid;
        /// <summary>
        /// Backing field for m_strDestFolderPath; createEml combines each EML file name with this
        /// folder.
        /// </summary>
        internal string m_FolderPath;
        /// <summary>
        /// Backing field for m_strSrcFilePath; Scan opens this path, so it must be set before Scan
        /// runs.
        /// </summary>
        internal string m_SrcFilePath;
        /// <summary>
        /// Shared by all instances and created once in the static constructor; every catch block
        /// writes the exception message and stack trace to it.
        /// </summary>
        internal static ILog m_ObjLog;

        protected bool m_blReset;
        /// <summary>
        /// Stop flag set through StopProcess. The loops in Scan, readFolders, mapMailItemToFolder,
        /// generateFolderPath, SysMapEmailProperties and the block parsers break as soon as they
        /// see it, which leaves whatever was gathered so far in place.
        /// </summary>
        internal bool m_blStProcess = false;
        /// <summary>
        /// Scratch folder handed to the EML converter; the three-argument constructor sets it to
        /// the same path as the destination folder.
        /// </summary>
        internal string m_strTempFolderPath = null;
        /// <summary>
        /// Turned on when a GetParams with Mode.LocalSave reaches ProcessFolderItems. It stays on
        /// for the rest of the instance's life, so later mails from either GetFolderItems overload
        /// are also written as EML files.
        /// </summary>
        internal bool blIscreateEml = false;

        /// <summary>
        /// Opened by Scan and left open because GetFolderItems, GetMail and getBuffer read mail
        /// records from it after Scan returns.
        /// </summary>
        internal FileStream m_objFS = null;
        /// <summary>
        /// Wraps m_objFS, so both share one stream position; every reader method sets the position
        /// explicitly before it reads.
        /// </summary>
        internal BinaryReader m_objBReader = null;
        /// <summary>
        /// Stream length captured in Scan; readFolders stops early when a record's link fields end
        /// exactly at this length.
        /// </summary>
        internal Int64 m_FileLength = 0;

        /// <summary>
        /// Index table of record offsets. Entry 0 is the offset read right after the signature, and
        /// the entries after it come from the zero-terminated table. Dictionary keys, ItemNode.Data
        /// values and mail IDs are all positions in this list, and readFolders starts at position
        /// 1, so entry 0 is never parsed as a record.
        /// </summary>
        internal List<Int64> m_indexTblOffsetList = new List<Int64>();

        /// <summary>
        /// Maps each raised folder's ID string (its record index in decimal) to the Folder object;
        /// getFolderObject and GetMail look folders up here. Hashtable.Add throws on a repeated
        /// key, and raiseFolderFoundEvent catches that.
        /// </summary>
        internal Hashtable m_pfcFolders = new Hashtable();
        /// <summary>
        /// Records whose Icon_Id is zero, keyed by their index in m_indexTblOffsetList.
        /// </summary>
        internal Dictionary<int, ItemNode> m_DicFolder = new Dictionary<int, ItemNode>();
        /// <summary>
        /// Records with a nonzero Icon_Id, keyed the same way as m_DicFolder.
        /// </summary>
        internal Dictionary<int, ItemNode> m_DictMail = new Dictionary<int, ItemNode>();
        /// <summary>
        /// Mail nodes grouped by their Parent field; filled by mapMailItemToFolder and read by both
        /// ProcessFolderItems overloads.
        /// </summary>
        internal Dictionary<int, List<ItemNode>> m_DictMapFolderIdToMail = new Dictionary<int, List<ItemNode>>();
        /// <summary>
        /// Picture payloads merged by readSubNodeBlock for the mail being parsed.
        /// ProcessAttachments pairs entry i with the i-th embedded file name and then clears the
        /// list, so it carries data for one mail at a time.
        /// </summary>
        internal List<byte[]> attlistBytes = new List<byte[]>();
        /// <summary>
        /// Record indexes of folders already raised. generateFolderPath checks it so that a folder
        /// reached earlier through a Child link is not raised a second time.
        /// </summary>
        internal List<int> m_lstRaisedFolders = new List<int>();

        /// <summary>
        /// Name of the first record readFolders reads with a non-empty name. raiseMailboxFoundEvent
        /// derives the mailbox name and ID from it.
        /// </summary>
        internal string m_StrFileName = null;
        /// <summary>
        /// String form of m_ReaderGuid, set in the three-argument constructor.
        /// </summary>
        internal string m_strReaderID = null;
        /// <summary>
        /// Set by raiseMailboxFoundEvent during Scan and used afterward in every folder and mail
        /// ID, and as the parent ID of top-level folders.
        /// </summary>
        internal string m_strMailBoxID = null;
        internal string m_strMailBoxName = null;

        internal Int16 m_previousPercentge = 0;

        internal Int16 m_iTotalItemsObject = 0;

        #endregion

        #region IReader members

        #region events

        /// <summary>
        /// Raised once per GetFolderItems call with the folder ID and the number of mails processed
        /// successfully.
        /// </summary>
        public event FolderItemsCompletion eFolderItemsCompletion;

        public event AttachmentFound eGetAttachment;

        /// <summary>
        /// Raised once per folder from raiseFolderFoundEvent during Scan, after the folder path has
        /// been set.
        /// </summary>
        public event FolderFound eGetFolder;

        /// <summary>
        /// Raised once for each mail that GetFolderItems keeps, after its EML file has been written
        /// when EML output is on.
        /// </summary>
        public event MailFound eGetMail;

        /// <summary>
        /// Raised once during Scan, before any folder event, so subscribers learn the mailbox
        /// before its folders.
        /// </summary>
        public event MailboxFound eGetMailbox;

        /// <summary>
        /// Scan reports 20 after reading the index table, 40 after each index entry in readFolders,
        /// then 60, 80 and 100 after the later steps.
        /// </summary>
        public event UpdatePercentage eGetPercentage;

        public event CalendarFound eventCalendarFound;

        public event ContactFound eventContactFound;

        public event DistributionListFound eventDistListFound;

        public event JournalFound eventJournalFound;

        public event NoteFound eventNoteFound;

        public event TaskFound eventTaskFound;

        #endregion

        #region properties & methods

        /// <summary>
        /// Exposes m_Guid; only the three-argument constructor assigns a new value.
        /// </summary>
        public Guid m_ReaderGuid
        {
            get
            {
                return m_Guid;
            }
            set
            {
                m_Guid = value;
            }
        }

        /// <summary>
        /// Destination folder for EML output, backed by m_FolderPath.
        /// </summary>
        public string m_strDestFolderPath
        {
            get
            {
                return m_FolderPath;
            }
            set
            {
                m_FolderPath = value;
            }
        }
        /// <summary>
        /// Source file path, backed by m_SrcFilePath and opened by Scan.
        /// </summary>
        public string m_strSrcFilePath
        {
            get
            {
                return m_SrcFilePath;
            }
            set
            {
                m_SrcFilePath = value;
            }
        }

        /// <summary>
        /// A null or empty key throws ArgumentNullException, and any other value than the fixed key
        /// string throws a plain Exception. This overload sets no paths or reader ID, so they must
        /// be set through the properties before Scan.
        /// </summary>
        public PFCReader(String p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);

            if (!("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}").Equals(p_strkey))
                throw new Exception();

            // Loads log4net settings from the application configuration so the static logger
            // writes output.
            log4net.Config.XmlConfigurator.Configure();
        }
        /// <summary>
        /// Checks the key the same way as the single-argument constructor, then assigns a fresh
        /// reader GUID and the source and destination paths. The temporary folder is set to the
        /// destination path.
        /// </summary>
        public PFCReader(String p_strkey, string p_strFilePath, string p_tempStoragePath)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);

            if (!("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}").Equals(p_strkey))
                throw new Exception();

            log4net.Config.XmlConfigurator.Configure();

            m_ReaderGuid = Guid.NewGuid();
            m_strSrcFilePath = p_strFilePath;
            m_strDestFolderPath = p_tempStoragePath;
            m_strTempFolderPath = m_strDestFolderPath;
            m_strReaderID = Convert.ToString(m_ReaderGuid);
        }

        /// <summary>
        /// Returns true only when the first eight bytes match MagicPattern and no exception
        /// escapes. Any failure is logged, and the method returns false rather than throwing.
        /// </summary>
        public bool Scan(ScanParams p_objParam)
        {
            bool blReturn = false;

            try
            {
                Int64 Offset = 0;
                Int64 HOffset = 0;
                Int64 NOffset = 0;
                Int64 AOffset = 0;
                Int64 DOffset = 0;
                // Both values are compared with raw little-endian integers read from the file:
                // MagicPattern with the first eight bytes, and signature with the first four bytes
                // at the index header.
                Int64 MagicPattern = 3472329520932736833;
                Int64 signature = 86866;

                // The stream is stored in a field and kept open, because GetFolderItems, GetMail
                // and getBuffer read mail records from it after Scan returns.
                m_objFS = new FileStream(m_strSrcFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);

                m_objBReader = new BinaryReader(m_objFS);

                m_FileLength = m_objFS.Length;

                Int64 MagicI64Number = m_objBReader.ReadInt64();

                if (MagicI64Number == MagicPattern)
                {
                    // The four bytes at position 16 hold the absolute offset of the index header.
                    m_objBReader.BaseStream.Seek(16, SeekOrigin.Begin);

                    Offset = m_objBReader.ReadInt32();
                    m_objBReader.BaseStream.Seek(Offset, SeekOrigin.Begin);
                    Int64 MagicI32Number = m_objBReader.ReadInt32();

                    // When the signature differs, readFolders is skipped, but the later steps
                    // still run over the empty collections and Scan still returns true.
                    if (MagicI32Number == signature)
                    {
                        // DOffset and NOffset are read only to step past them; of the three
                        // offsets, only AOffset is stored.
                        DOffset = m_objBReader.ReadInt32();
                        NOffset = m_objBReader.ReadInt32();
                        AOffset = m_objBReader.ReadInt32();
                        // AOffset becomes entry 0 of the index list, which readFolders never
                        // parses as a record.
                        m_indexTblOffsetList.Add(AOffset);

                        // Offsets are read until a zero appears. For example, a table of 0x200,
                        // 0x480, 0 gives the list [AOffset, 0x200, 0x480], so records are numbered
                        // 1 and 2.
                        HOffset = m_objBReader.ReadInt32();
                        while (HOffset != 0)
                        {
                            if (m_blStProcess) { break; }
                            m_indexTblOffsetList.Add(HOffset);
                            HOffset = m_objBReader.ReadInt32();
                        }

                        if (null != eGetPercentage) eGetPercentage.Invoke(20);

                        readFolders(m_objBReader, m_indexTblOffsetList);
                    }

                    // The order matters. Mails can be grouped only after readFolders has filled
                    // m_DictMail. The mailbox must be raised before the folders, because
                    // generateFolderPath uses m_strMailBoxID as the parent of top-level folders
                    // and each Folder carries m_strMailBoxName.
                    mapMailItemToFolder();
                    if (null != eGetPercentage) eGetPercentage.Invoke(60);

                    raiseMailboxFoundEvent();
                    if (null != eGetPercentage) eGetPercentage.Invoke(80);

                    generateFolderPath();
                    if (null != eGetPercentage) eGetPercentage.Invoke(100);

                    blReturn = true;
                }
                else
                    blReturn = false;
            }
            catch (Exception e)
            {
                blReturn = false;
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }

            return blReturn;
        }

        /// <summary>
        /// Builds m_DictMapFolderIdToMail by putting each mail node into the list of its Parent
        /// record index. The first mail for a parent creates its list, and later ones are appended
        /// in m_DictMail order.
        /// </summary>
        private void mapMailItemToFolder()
        {
            List<ItemNode> lMailData = null;
            try
            {
                foreach (KeyValuePair<int, ItemNode> item in m_DictMail)
                {
                    var value = item.Value;
                    if (m_blStProcess) { break; }
                    if (m_DictMapFolderIdToMail.TryGetValue(value.Parent, out lMailData))
                    {
                        lMailData.Add(value);
                    }
                    else
                    {
                        lMailData = new List<ItemNode>();
                        lMailData.Add(value);
                        m_DictMapFolderIdToMail.Add(value.Parent, lMailData);
                    }
                }
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
            return;
        }

        private void raiseMailboxFoundEvent()
        {
            try
            {
                // The mailbox ID is the decimal hash code of m_StrFileName, so it depends only on
                // that name's text.
                m_strMailBoxID = Convert.ToString(m_StrFileName.GetHashCode());
                int last_idx = -1;
                // Keeps the text after the last backslash when one exists. For example, "A\\B"
                // gives the mailbox name "B", and a name without a backslash is used whole.
                if (!(-1 == (last_idx = m_StrFileName.LastIndexOf("\\"))))
                    m_strMailBoxName = m_StrFileName.Substring(++last_idx);
                else
                    m_strMailBoxName = m_StrFileName;

                MailboxID mailBoxID = new MailboxID(m_strReaderID, m_strMailBoxID);

                Mailbox mailBox = new Mailbox(mailBoxID, m_strMailBoxName);

                if (null != eGetMailbox)
                    eGetMailbox(mailBox);
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Raises each folder not yet raised. Top-level folders (Parent 0) get their own name as
        /// path and the mailbox ID as parent. Any other folder goes through
        /// raiseChildFolderFoundEvent, which also raises its chain of first children, so the
        /// m_lstRaisedFolders check keeps those from being raised twice.
        /// </summary>
        private void generateFolderPath()
        {
            string parentFolderID = null;
            try
            {
                foreach (KeyValuePair<int, ItemNode> item in m_DicFolder)
                {
                    var key = item.Key;
                    var value = item.Value;
                    if (m_blStProcess) { break; }
                    if (!m_lstRaisedFolders.Contains(key))
                    {
                        if (value.Parent == 0)
                        {
                            parentFolderID = m_strMailBoxID;
                            value.FolderPath = value.FolderName;
                            raiseFolderFoundEvent(value, key, parentFolderID);
                        }
                        else
                        {
                            raiseChildFolderFoundEvent(key);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
        }


        /// <summary>
        /// Raises one non-top-level folder, then follows its Child link. Only the first child is
        /// followed here; siblings reached through Next are picked up later by generateFolderPath's
        /// loop, because they are not yet in m_lstRaisedFolders.
        /// </summary>
        private void raiseChildFolderFoundEvent(int p_ItemId)
        {
            ItemNode myTmpItemNode;
            string parentFolderID = null;
            try
            {
                // An index that is not a folder record stops the chain quietly.
                if (m_DicFolder.ContainsKey(p_ItemId))
                    m_DicFolder.TryGetValue(p_ItemId, out myTmpItemNode);
                else
                    return;

                // ParentFolderId is set by readFolders only when Parent is positive; otherwise the
                // mailbox ID stands in as parent.
                if (null == myTmpItemNode.ParentFolderId)
                    parentFolderID = m_strMailBoxID;
                else
                    parentFolderID = myTmpItemNode.ParentFolderId.m_strFolderID;

                // For example, a folder "Work" whose parent record is the top-level "Inbox" gets
                // the path "Inbox\\Work".
                string parentFolderPath = getFolderPath(myTmpItemNode.Parent);
                myTmpItemNode.FolderPath = parentFolderPath + "\\" + myTmpItemNode.FolderName;
                raiseFolderFoundEvent(myTmpItemNode, p_ItemId, parentFolderID);

                if (0 < myTmpItemNode.Child)
                    raiseChildFolderFoundEvent(myTmpItemNode.Child);
                else
                    return;
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Walks up Parent links and joins ancestor names with backslashes, outermost first. Keys
        /// in m_DicFolder start at 1, so a Parent of 0 ends the walk. For example, record 7 "Sub"
        /// under record 5 "Inbox" (parent 0) gives "Inbox\\Sub".
        /// </summary>
        private string getFolderPath(int f_ParentFolderId)
        {
            string totalFolderPath = null;
            try
            {
                ItemNode MyItemNode;
                m_DicFolder.TryGetValue(f_ParentFolderId, out MyItemNode);
                totalFolderPath = MyItemNode.FolderName;
                if (m_DicFolder.ContainsKey(MyItemNode.Parent))
                    totalFolderPath = getFolderPath(MyItemNode.Parent) + "\\" + totalFolderPath;
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }

            return totalFolderPath;

        }

        /// <summary>
        /// Creates the Folder with ID (reader, mailbox, record index), stores it in m_pfcFolders
        /// and raises eGetFolder. The index is added to m_lstRaisedFolders first, so a failure
        /// later in this method still marks the folder as handled.
        /// </summary>
        private void raiseFolderFoundEvent(ItemNode f_tempNode, int f_itemKey, string p_prntFolderId)
        {
            Folder folder = null;
            try
            {
                m_lstRaisedFolders.Add(f_itemKey);

                string folderID = Convert.ToString(f_itemKey);
                folder = new Folder(new FolderID(m_strReaderID, m_strMailBoxID, folderID), m_strMailBoxName, p_prntFolderId, f_tempNode.FolderName);
                folder.m_folderPath = f_tempNode.FolderPath;
                folder.m_FolderType = TORTEZA.SysMessagingItems.FolderType.PFC;
                // A repeated folder ID makes Hashtable.Add throw. The catch then skips the event,
                // so each ID is reported at most once.
                m_pfcFolders.Add(folderID, folder);
                if (null != eGetFolder) eGetFolder(folder);
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Parses every index entry from position 1 onward. Entries whose first four bytes are not
        /// the record marker 21330 are skipped. A record holds a size, three 16-bit and three
        /// 32-bit fields, a NUL-terminated single-byte name, and then five 32-bit link fields at
        /// fixed offset 114 from the record start. The record goes into m_DicFolder when Icon_Id is
        /// zero and into m_DictMail otherwise.
        /// </summary>
        unsafe private void readFolders(BinaryReader p_BnryRdr, List<Int64> p_indexTblOffsetList)
        {
            int instance = 0;
            int Fsize = 0;
            ItemNode tempnode = new ItemNode();
            StringBuilder sb = null;
            char charFolderNameBuff = (char)0;

            try
            {
                for (int i = 1; i < p_indexTblOffsetList.Count; ++i)
                {

                    Int64 Foffset = p_indexTblOffsetList[i];

                    if (m_blStProcess) { break; }
                    p_BnryRdr.BaseStream.Seek(Foffset, SeekOrigin.Begin);

                    instance = p_BnryRdr.ReadInt32();

                    if (21330 == instance)
                    {
                        tempnode = new ItemNode();
                        sb = new StringBuilder();
                        // The size is read only to step past it; the fixed 114-byte offset is used
                        // for the link fields instead.
                        Fsize = p_BnryRdr.ReadInt32();
                        tempnode.MailItemType = p_BnryRdr.ReadInt16();
                        tempnode.ItemType = p_BnryRdr.ReadInt16();
                        tempnode.FolderStatus = p_BnryRdr.ReadInt16();
                        tempnode.Icon_Id = p_BnryRdr.ReadInt32();
                        tempnode.MagicPattern = p_BnryRdr.ReadInt32();
                        tempnode.MailStatus = p_BnryRdr.ReadInt32();

                        // Each byte becomes the character with the same code point, so bytes above
                        // 0x7F turn into Latin-1 characters rather than being decoded as UTF-8.
                        charFolderNameBuff = (char)p_BnryRdr.ReadByte();
                        while ((char)0 != charFolderNameBuff)
                        {
                            if (m_blStProcess) { break; }
                            sb.Append(Char.ConvertFromUtf32(charFolderNameBuff));
                            charFolderNameBuff = (char)p_BnryRdr.ReadByte();
                        }

                        tempnode.FolderName = sb.ToString();
                        // The link fields sit at a fixed position whatever the name length. For
                        // example, a record at 0x1000 has Data at 0x1072.
                        p_BnryRdr.BaseStream.Position = Foffset + 114;

                        if (string.IsNullOrEmpty(m_StrFileName))
                            m_StrFileName = tempnode.FolderName;

                        // For a mail node, Data is the index-list position of the record holding
                        // the mail content. ProcessFolderItems seeks to that position, and
                        // raiseEmailFoundEvent uses it as the mail ID.
                        tempnode.Data = p_BnryRdr.ReadInt32();

                        tempnode.Next = p_BnryRdr.ReadInt32();

                        tempnode.Previous = p_BnryRdr.ReadInt32();
                        tempnode.Parent = p_BnryRdr.ReadInt32();
                        tempnode.Child = p_BnryRdr.ReadInt32();

                        // The parent FolderID uses whatever m_strMailBoxID holds at this point,
                        // because the mailbox is raised only after readFolders finishes.
                        if (0 < tempnode.Parent)
                            tempnode.ParentFolderId = new TORTEZA.SysMessagingItems.FolderID(m_strReaderID, m_strMailBoxID, Convert.ToString(tempnode.Parent));

                        // The loop index i is the dictionary key, so folder IDs and Parent values
                        // refer to positions in m_indexTblOffsetList.
                        if (0 == tempnode.Icon_Id)
                            m_DicFolder.Add(i, tempnode);
                        else
                            m_DictMail.Add(i, tempnode);

                        // Stops when the link fields end exactly at the file's end, since no
                        // further record can follow.
                        if (p_BnryRdr.BaseStream.Position == m_FileLength)
                            break;
                    }

                    if (null != eGetPercentage) eGetPercentage.Invoke(40);
                }
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
        }


        #region IReader2 Members

        /// <summary>
        /// Parses and raises every mail grouped under the folder, then raises the completion event
        /// with the count. The count is returned even when the completion step fails, because
        /// exceptions are only logged.
        /// </summary>
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            uint successCount = 0;
            try
            {
                ProcessFolderItems(p_objFolderIds, out successCount);
                Folder folder = getFolderObject(p_objFolderIds);
                raiseFolderCompletionEvent(folder, successCount);
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
            return successCount;
        }

        /// <summary>
        /// Same as the single-argument overload, but GetParams can turn on EML output
        /// (Mode.LocalSave) and apply an email filter to each mail.
        /// </summary>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            uint successCount = 0;
            try
            {
                ProcessFolderItems(p_objGetParams, p_objFolderIds, out successCount);

                Folder folder = getFolderObject(p_objFolderIds);
                raiseFolderCompletionEvent(folder, successCount);
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
            return successCount;
        }

        /// <summary>
        /// The Hashtable indexer returns null for an unknown folder ID instead of throwing; a null
        /// FolderID throws and is logged, and null is returned.
        /// </summary>
        private Folder getFolderObject(FolderID p_objFolderIds)
        {
            Folder objFolder = null;
            try
            {
                objFolder = (Folder)m_pfcFolders[p_objFolderIds.m_strFolderID];
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }

            return objFolder;
        }
        /// <summary>
        /// A null folder throws on the m_objFolderID access and is only logged, so no completion
        /// event is raised for an unknown folder.
        /// </summary>
        private void raiseFolderCompletionEvent(Folder p_objFolder, uint f_SuccessCnt)
        {
            try
            {
                if ((null != p_objFolder.m_objFolderID) && (null != eFolderItemsCompletion))
                {
                    ClsFolderCompletion folderCompletion = new ClsFolderCompletion();
                    folderCompletion.m_objFolderID = p_objFolder.m_objFolderID;
                    folderCompletion.m_uiFolderItemsCnt = f_SuccessCnt;
                    eFolderItemsCompletion(folderCompletion);
                }
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// For each mail under the folder, seeks to the offset of its Data index and checks the
        /// record marker. It then reads the payload size and the payload through getBuffer, and
        /// requires the payload to start with 0x484C4F41. The 32-bit value at payload bytes 4–7 is
        /// the header length. The header bytes go to readFirstNodeRSBlock, which adds the row, and
        /// the rest go to readSubNodeBlock, which fills more columns of that row.
        /// </summary>
        private void ProcessFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds, out uint p_itemSuccessCount)
        {
            p_itemSuccessCount = 0;

            byte[] _sourceData = null;

            MemoryStream ms = null;
            BinaryReader br = null;
            DataTable Dt = null;
            List<ItemNode> lMailData = null;
            List<string> lstAttNames = new List<string>();
            List<string> lstEmbeededAttName = new List<string>();
            try
            {

                if (null != p_objGetParams && p_objGetParams.EnumMode == Mode.LocalSave)
                {
                    blIscreateEml = true;
                }

                // Folder IDs are decimal record indexes. Mails were grouped by their Parent field,
                // so this finds only mails whose Parent equals the folder's record index.
                Int32 folderID = Convert.ToInt32(p_objFolderIds.m_strFolderID);
                if (m_DictMapFolderIdToMail.TryGetValue(folderID, out lMailData))
                {
                    foreach (ItemNode tmpNode in lMailData)
                    {
                        // Each mail gets a new table, because the parsers add columns as they see
                        // fields and read and write only the table's last row.
                        Dt = new DataTable();
                        Int64 mailOffset = m_indexTblOffsetList[tmpNode.Data];
                        m_objBReader.BaseStream.Position = mailOffset;

                        Int32 instance = m_objBReader.ReadInt32();
                        if (21330 == instance)
                        {
                            Int32 tOutSize = m_objBReader.ReadInt32();
                            _sourceData = new Byte[tOutSize];

                            // The payload starts right after the size field, which is where the
                            // shared stream now stands.
                            if (getBuffer(m_objBReader.BaseStream.Position, tOutSize, ref _sourceData))
                            {
                                ms = new MemoryStream(_sourceData);
                                br = new BinaryReader(ms);

                                int readExtHeader = br.ReadInt32();
                                if (readExtHeader == 0x484C4F41)
                                {
                                    int Headersize = br.ReadInt32();
                                    Byte[] HeaderBytes = new Byte[Headersize];
                                    br.BaseStream.Position -= 8;
                                    // The copied header includes the 8-byte marker and length
                                    // prefix, which readFirstNodeRSBlock skips. For example, with
                                    // tOutSize 500 and Headersize 120, bytes 0–119 are the header
                                    // and the remaining 380 bytes are the sub-blocks.
                                    Array.Copy(_sourceData, HeaderBytes, Headersize);
                                    readFirstNodeRSBlock(HeaderBytes, ref Dt);

                                    int ItemSize = _sourceData.Length - Headersize;
                                    Byte[] ItemBytes = new Byte[ItemSize];
                                    Array.Copy(_sourceData, Headersize, ItemBytes, 0, ItemSize);
                                    readSubNodeBlock(ItemBytes, ref Dt, ref lstAttNames, ref lstEmbeededAttName);
                                    // The current success count is passed as the message index for
                                    // the EML name, so the first kept mail is named with index 0,
                                    // the next with 1, and so on.
                                    if (ProcessMail(p_objGetParams, ref Dt, tmpNode, p_itemSuccessCount, tOutSize, ref lstAttNames, ref lstEmbeededAttName))
                                        p_itemSuccessCount++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
            finally
            {
                if (null != ms)
                {
                    ms.Dispose(); ms = null;
                }
                if (null != br) { br = null; }
            }
        }
        /// <summary>
        /// Same pipeline as the overload above without GetParams. No filter is applied, and EML
        /// files are written only if an earlier call already turned on blIscreateEml.
        /// </summary>
        private void ProcessFolderItems(FolderID p_objFolderIds, out uint p_itemSuccessCount)
        {
            p_itemSuccessCount = 0;

            byte[] _sourceData = null;

            MemoryStream ms = null;
            BinaryReader br = null;
            DataTable Dt = null;
            List<ItemNode> lMailData = null;
            List<string> lstAttNames = new List<string>();
            List<string> lstEmbeededAttName = new List<string>();
            try
            {

                Int32 folderID = Convert.ToInt32(p_objFolderIds.m_strFolderID);
                if (m_DictMapFolderIdToMail.TryGetValue(folderID, out lMailData))
                {
                    foreach (ItemNode tmpNode in lMailData)
                    {
                        Dt = new DataTable();
                        Int64 mailOffset = m_indexTblOffsetList[tmpNode.Data];
                        m_objBReader.BaseStream.Position = mailOffset;

                        Int32 instance = m_objBReader.ReadInt32();
                        if (21330 == instance)
                        {
                            Int32 tOutSize = m_objBReader.ReadInt32();
                            _sourceData = new Byte[tOutSize];

                            if (getBuffer(m_objBReader.BaseStream.Position, tOutSize, ref _sourceData))
                            {
                                ms = new MemoryStream(_sourceData);
                                br = new BinaryReader(ms);

                                int readExtHeader = br.ReadInt32();
                                if (readExtHeader == 0x484C4F41)
                                {
                                    int Headersize = br.ReadInt32();
                                    Byte[] HeaderBytes = new Byte[Headersize];
                                    br.BaseStream.Position -= 8;
                                    Array.Copy(_sourceData, HeaderBytes, Headersize);
                                    readFirstNodeRSBlock(HeaderBytes, ref Dt);

                                    int ItemSize = _sourceData.Length - Headersize;
                                    Byte[] ItemBytes = new Byte[ItemSize];
                                    Array.Copy(_sourceData, Headersize, ItemBytes, 0, ItemSize);
                                    readSubNodeBlock(ItemBytes, ref Dt, ref lstAttNames, ref lstEmbeededAttName);
                                    if (ProcessMail(ref Dt, tmpNode, p_itemSuccessCount, tOutSize, ref lstAttNames, ref lstEmbeededAttName))
                                        p_itemSuccessCount++;
                                }
                            }
                        }

                        // Clearing the name lists for every mail keeps names from a mail whose
                        // parse stopped early out of the next mail's attachments.
                        lstAttNames.Clear();
                        lstEmbeededAttName.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
            finally
            {
                if (null != ms)
                {
                    ms.Dispose(); ms = null;
                }
                if (null != br) { br = null; }
            }
        }


        /// <summary>
        /// Builds the Mail, fills its properties and attachments, and sets its size to the record
        /// payload length. With an email filter, the mail is raised only when applyFilter reports a
        /// match, and the match result is returned. With a non-email filter or no filter, the mail
        /// is always raised, and the result of the raise is returned.
        /// </summary>
        private bool ProcessMail(GetParams p_getParam, ref DataTable f_dtTable, ItemNode p_node, uint p_msgCount,
            int p_ItemSize, ref List<string> p_attName, ref List<string> p_embeededAtt)
        {
            bool blRet = false;
            bool mailMatch = false;
            SysReader2CommanMethods objMailApplyFilter = null;
            try
            {
                Mail sysEmail = new Mail();
                SysMapEmailProperties(ref sysEmail, ref f_dtTable);

                ProcessAttachments(ref sysEmail, ref p_attName, ref p_embeededAtt);

                sysEmail.Size = p_ItemSize;

                if (null != p_getParam && null != p_getParam.ObjectFilter)
                {
                    try
                    {
                        if (null != p_getParam && null != p_getParam.ObjectFilter && p_getParam.ObjectFilter.bIsEmailFilter)
                        {
                            objMailApplyFilter = new SysReader2CommanMethods();
                            objMailApplyFilter.applyFilter(ref mailMatch, p_getParam, sysEmail, MailItemType.EMAIL);
                            if (mailMatch)
                            {
                                if (raiseEmailFoundEvent(sysEmail, p_node, p_msgCount)) blRet = true;
                            }

                            // Returns the filter result itself, so a matching mail counts as a
                            // success even if raising it failed.
                            return mailMatch;
                        }
                        else
                        {
                            if (raiseEmailFoundEvent(sysEmail, p_node, p_msgCount)) blRet = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_ObjLog.Error(ex.Message);
                        m_ObjLog.Error(ex.StackTrace.ToString());
                    }
                }
                else
                {
                    if (raiseEmailFoundEvent(sysEmail, p_node, p_msgCount)) blRet = true;
                }
            }
            catch (Exception e)
            {
                blRet = false;
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }

            return blRet;
        }

        /// <summary>
        /// Unfiltered version used by GetFolderItems without GetParams; it returns whether the mail
        /// event step completed.
        /// </summary>
        private bool ProcessMail(ref DataTable f_dtTable, ItemNode p_node, uint p_msgCount,
            int p_ItemSize, ref List<string> p_attName, ref List<string> p_embeededAtt)
        {
            bool blRet = false;

            try
            {
                Mail sysEmail = new Mail();
                SysMapEmailProperties(ref sysEmail, ref f_dtTable);

                ProcessAttachments(ref sysEmail, ref p_attName, ref p_embeededAtt);

                sysEmail.Size = p_ItemSize;

                if (raiseEmailFoundEvent(sysEmail, p_node, p_msgCount)) blRet = true;
            }
            catch (Exception e)
            {
                blRet = false;
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }

            return blRet;
        }
        /// <summary>
        /// The MailID holds the Parent and Data indexes as strings. Because the mail ID is the Data
        /// index, GetMail can later seek straight to m_indexTblOffsetList at that position. The EML
        /// file, when enabled, is written before eGetMail, so subscribers see m_strEMLFilePath
        /// already set.
        /// </summary>
        private bool raiseEmailFoundEvent(Mail sysEmail, ItemNode p_Node, uint p_MsgCount)
        {
            bool blRet = false;
            try
            {
                sysEmail.m_objMailID = new MailID(m_strReaderID, m_strMailBoxID, Convert.ToString(p_Node.Parent), Convert.ToString(p_Node.Data));
                sysEmail.m_objMailID.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.PFC;
                sysEmail.m_strFolderPath = p_Node.FolderPath;
                if (blIscreateEml)
                {
                    createEml(sysEmail, p_MsgCount);
                }

                if (null != eGetMail) eGetMail(sysEmail);
                blRet = true;
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }

            return blRet;
        }
        /// <summary>
        /// Writes the mail to destination folder plus generated name using the temporary folder.
        /// The mail's EML path is recorded only after the conversion call returns; a failure is
        /// logged and leaves it unset.
        /// </summary>
        private void createEml(Mail p_objMail, uint p_MsgCount)
        {
            try
            {
                string strFileNameOfEml = getGenericEMLName(p_objMail.m_objMailID, p_MsgCount);
                string strAbsoluteFilePath = System.IO.Path.Combine(m_strDestFolderPath, strFileNameOfEml);
                MailManipulator objMM = new MailManipulator();
                objMM.convertEmailItemToEml(ref p_objMail, strAbsoluteFilePath, m_strTempFolderPath);
                objMM = null;
                p_objMail.m_strEMLFilePath = strAbsoluteFilePath;
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Builds "readerID_folderID_index.eml". For example, reader "R", folder "12" and index 3
        /// give "R_12_3.eml". A null MailID yields the bare reader ID with no extension.
        /// </summary>
        private string getGenericEMLName(MailID p_objMailID, uint p_iMessageIndex)
        {
            StringBuilder strB = new StringBuilder(m_strReaderID);
            string strUnderScore = "_";

            try
            {
                if (null != p_objMailID)
                {
                    strB.Append(strUnderScore);
                    strB.Append(p_objMailID.m_objFolderID.m_strFolderID);
                    strB.Append(strUnderScore);
                    strB.Append(p_iMessageIndex.ToString());
                    strB.Append(".eml");
                }

            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace);
            }
            return strB.ToString();
        }

        /// <summary>
        /// Copies the values in the table's last row onto the Mail by column name, skipping DBNull
        /// and empty values. Every mail starts with the IPM.Note class. A failure in one column is
        /// swallowed, so one bad value, such as a Date_Time that is not a DateTime, does not stop
        /// the other columns.
        /// </summary>
        private void SysMapEmailProperties(ref Mail sysEmail, ref DataTable f_dtTable)
        {
            try
            {
                sysEmail.m_objIPMClassType = IPMClassType.note;
                sysEmail.MessageClass = "IPM.Note";

                // The parsers add one row per table, so the last row is the mail just parsed.
                DataRow tmprwData = f_dtTable.Rows[f_dtTable.Rows.Count - 1];

                foreach (DataColumn tmprwdataColumn in tmprwData.Table.Columns)
                {
                    try
                    {
                        if (m_blStProcess) { break; }

                        if (
                            ((tmprwData[tmprwdataColumn.ColumnName]) == System.DBNull.Value) ||
                             ((tmprwData[tmprwdataColumn.ColumnName]).ToString() == null) ||
                             ((tmprwData[tmprwdataColumn.ColumnName]).ToString() == string.Empty)
                             )
                        {
                            continue;
                        }

                        switch (tmprwdataColumn.ColumnName)
                        {
                            case "From":
                                sysEmail.SenderEmailAddress = tmprwData[tmprwdataColumn].ToString();
                                break;
                            case "To":
                                sysEmail.To = tmprwData[tmprwdataColumn].ToString();
                                break;
                            case "CC":
                                sysEmail.CC = tmprwData[tmprwdataColumn].ToString();
                                break;
                            case "Bcc":
                                sysEmail.BCC = tmprwData[tmprwdataColumn].ToString();
                                break;
                            case "Subject":
                                sysEmail.Subject = tmprwData[tmprwdataColumn].ToString();
                                break;
                            case "Header_Of_Mail":
                                sysEmail.TransportMessageHeader = tmprwData[tmprwdataColumn].ToString();
                                break;
                            case "Packed_Contents":
                                sysEmail.HTMLBody = tmprwData[tmprwdataColumn].ToString();
                                break;
                            case "Body_Content":
                                // Packed_Contents wins over Body_Content whatever the column
                                // order, because Body_Content is used only while HTMLBody is still
                                // null.
                                if (null == sysEmail.HTMLBody)
                                    sysEmail.HTMLBody = tmprwData[tmprwdataColumn].ToString();
                                break;
                            case "replyTo":
                                sysEmail.ReplyTo = tmprwData[tmprwdataColumn].ToString();
                                break;
                            case "Files_Name_Of_Embeeded_Binary_Data":
                                sysEmail.EmbededFileName = tmprwData[tmprwdataColumn].ToString();
                                break;
                            case "Date_Time":
                                sysEmail.ReceivedDateTime = (DateTime)tmprwData[tmprwdataColumn];
                                break;
                            case "Sent_Date":
                                sysEmail.SentOn = (DateTime)tmprwData[tmprwdataColumn];
                                break;
                            case "Message_Id":
                                sysEmail.InternetMessageID = tmprwData[tmprwdataColumn].ToString();
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                // Falls back to the Subject_1 header field. If that column is missing, the row
                // indexer throws, and the outer catch logs it after all other properties are
                // already set.
                if (null == sysEmail.Subject)
                    sysEmail.Subject = tmprwData["Subject_1"].ToString();
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Walks the sub-block area after the header. Each block starts with 0x484C4F41, a 32-bit
        /// size and a 16-bit type, and only type 12 blocks are decoded. A 0x464C4F41 footer must be
        /// followed directly by another header or the end of the data. Four-byte values that are
        /// neither marker are skipped, so the loop moves forward four bytes at a time until it
        /// finds a marker.
        /// </summary>
        private void readSubNodeBlock(byte[] btSubBlock, ref DataTable f_dtTable, ref List<string> p_attName, ref List<string> p_embeededAtt)
        {

            MemoryStream ms = null;
            BinaryReader br = null;
            // Picture chunks collected per ID key across all blocks of this mail, then merged once
            // at the end.
            Dictionary<string, List<byte[]>> lstTotalAttData = new Dictionary<string, List<byte[]>>();
            try
            {
                // Writes into the row added by readFirstNodeRSBlock, so the header must be parsed
                // first.
                DataRow tmpdr = f_dtTable.Rows[f_dtTable.Rows.Count - 1];
                ms = new MemoryStream(btSubBlock);
                br = new BinaryReader(ms);

                while (br.BaseStream.Position < btSubBlock.Length)
                {
                    if (m_blStProcess) { break; }
                    Int32 blockId = br.ReadInt32();
                    if (blockId == 0x464C4F41)
                    {
                        blockId = 0;
                        // A footer at the very end of the data ends parsing normally.
                        if (btSubBlock.Length == br.BaseStream.Position)
                        {
                            break;
                        }
                        blockId = br.ReadInt32();
                        // Anything other than a new header after a footer ends parsing for this
                        // mail.
                        if (!(blockId == 0x484C4F41))
                        {
                            break;
                        }
                    }
                    if (blockId == 0x484C4F41)
                    {
                        Int32 Size = br.ReadInt32();
                        Int16 iType = br.ReadInt16();
                        Int32 Count = 0;
                        string strname = null;
                        MemoryStream msAttData = null;
                        DeflateStream dee = null;
                        if (12 == iType)
                        {
                            // The width byte selects how the item code is stored: 1 is one byte, 2
                            // or 3 is 16 bits, and 4 is 32 bits. Any other width leaves the code
                            // at 0.
                            Int32 subType = br.ReadByte();
                            switch (subType)
                            {
                                case 0x01:
                                    Count = br.ReadByte();
                                    break;
                                case 0x02:
                                case 0x03:
                                    Count = br.ReadInt16();
                                    break;
                                case 0x04:
                                    Count = br.ReadInt32();
                                    break;
                            }

                            Int16 nodeType = 0; ;
                            Int32 size = 0;
                            Int32 bufflen = 0;
                            byte[] buff = null;
                            // Every entry after the code has the same prefix: a 16-bit node type,
                            // one size byte and a 32-bit payload length. Each handled case uses
                            // continue to go back to the marker check, and a parse error inside a
                            // case is swallowed.
                            switch ((ItemType)Count)
                            {
                                case ItemType.ASCII_Text:
                                    {
                                        try
                                        {
                                            nodeType = br.ReadInt16();
                                            size = br.ReadByte();
                                            bufflen = br.ReadInt32();
                                            buff = br.ReadBytes(bufflen);
                                            strname = Encoding.UTF8.GetString(buff);
                                            if (f_dtTable.Columns.IndexOf("ASCII_Text") == -1)
                                                f_dtTable.Columns.Add("ASCII_Text", typeof(string));
                                            tmpdr["ASCII_Text"] = strname;
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        continue;
                                    }
                                case ItemType.Attachment_Name_Length:
                                    {
                                        try
                                        {
                                            nodeType = br.ReadInt16();
                                            size = br.ReadByte();
                                            bufflen = br.ReadInt32();

                                            // The attachment name payload starts with 4 skipped
                                            // bytes, a 32-bit length and 6 more skipped bytes.
                                            // That is why the name is bufflen minus 14 bytes; for
                                            // example, a bufflen of 30 leaves a 16-byte name.
                                            br.BaseStream.Position += 4;
                                            Int32 AttachmentLength = br.ReadInt32();

                                            br.BaseStream.Position += 6;

                                            buff = br.ReadBytes(bufflen - 14);
                                            strname = Encoding.UTF8.GetString(buff);
                                            // Only the name is kept. These attachments get a file
                                            // name but no content in ProcessAttachments.
                                            p_attName.Add(strname);
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        continue;
                                    }
                                case ItemType.Header_Of_Mail:
                                    {
                                        try
                                        {
                                            nodeType = br.ReadInt16();
                                            size = br.ReadByte();
                                            bufflen = br.ReadInt32();
                                            buff = br.ReadBytes(bufflen);
                                            strname = Encoding.UTF8.GetString(buff);
                                            if (f_dtTable.Columns.IndexOf("Header_Of_Mail") == -1)
                                                f_dtTable.Columns.Add("Header_Of_Mail", typeof(string));
                                            tmpdr["Header_Of_Mail"] = strname;
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(strname))
                                            {
                                                // Takes the text starting five characters after the
                                                // last "Date", keeps its first 32 characters and
                                                // trims DEL characters. The result is parsed and
                                                // marked as UTC. Fewer than 32 remaining characters
                                                // or unparsable text throws and is swallowed, which
                                                // leaves Sent_Date unset.
                                                string strSentDate = strname.Substring(strname.LastIndexOf("Date") + 5);
                                                strSentDate = strSentDate.Substring(0, 32);
                                                strSentDate = strSentDate.Trim(new char[] { '\u007F' });
                                                DateTime dtSentDate = DateTime.Parse(strSentDate);
                                                dtSentDate = DateTime.SpecifyKind(dtSentDate, DateTimeKind.Utc);
                                                if (f_dtTable.Columns.IndexOf("Sent_Date") == -1)
                                                    f_dtTable.Columns.Add("Sent_Date", typeof(DateTime));
                                                tmpdr["Sent_Date"] = dtSentDate;
                                            }
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(strname))
                                            {
                                                // Skips twelve characters past "Message-ID", then
                                                // takes the text after '<' with length IndexOf('>')
                                                // minus 1. For example, "<abc>" gives '<' at 0 and
                                                // '>' at 4, so Substring(1, 3) returns "abc".
                                                string strMessageId = strname.Substring(strname.IndexOf("Message-ID") + 12);
                                                strMessageId = strMessageId.Substring(strMessageId.IndexOf('<') + 1, strMessageId.IndexOf('>') - 1);
                                                if (f_dtTable.Columns.IndexOf("Message_Id") == -1)
                                                    f_dtTable.Columns.Add("Message_Id", typeof(string));
                                                tmpdr["Message_Id"] = strMessageId;
                                            }
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        continue;
                                    }
                                case ItemType.End_Of_Data_Version_Before_7:
                                    {
                                        try
                                        {
                                            nodeType = br.ReadInt16();
                                            size = br.ReadByte();
                                            bufflen = br.ReadInt32();

                                            buff = br.ReadBytes(bufflen);
                                            strname = Encoding.UTF8.GetString(buff);
                                            if (f_dtTable.Columns.IndexOf("End_Of_Data_Version_Before_7") == -1)
                                                f_dtTable.Columns.Add("End_Of_Data_Version_Before_7", typeof(string));
                                            tmpdr["End_Of_Data_Version_Before_7"] = strname;
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        continue;
                                    }
                                case ItemType.Data_For_Version_Before_7:
                                    {
                                        try
                                        {
                                            nodeType = br.ReadInt16();
                                            size = br.ReadByte();
                                            bufflen = br.ReadInt32();
                                            buff = br.ReadBytes(bufflen);
                                            strname = Encoding.UTF8.GetString(buff);
                                            if (f_dtTable.Columns.IndexOf("Data_For_Version_Before_7") == -1)
                                                f_dtTable.Columns.Add("Data_For_Version_Before_7", typeof(string));
                                            tmpdr["Data_For_Version_Before_7"] = strname;
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        continue;
                                    }
                                case ItemType.Body_Content:
                                    {
                                        try
                                        {
                                            nodeType = br.ReadInt16();
                                            size = br.ReadByte();
                                            bufflen = br.ReadInt32();
                                            buff = br.ReadBytes(bufflen);
                                            strname = Encoding.UTF8.GetString(buff);
                                            if (f_dtTable.Columns.IndexOf("Body_Content") == -1)
                                                f_dtTable.Columns.Add("Body_Content", typeof(string));
                                            tmpdr["Body_Content"] = strname;
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        continue;
                                    }
                                case ItemType.Packed_Contents:
                                    {
                                        try
                                        {
                                            nodeType = br.ReadInt16();
                                            size = br.ReadByte();
                                            bufflen = br.ReadInt32();
                                            buff = br.ReadBytes(bufflen);
                                            strname = Encoding.UTF8.GetString(buff);
                                            // The payload is raw deflate data. It is decompressed
                                            // and decoded as UTF-8, and the text later becomes the
                                            // HTML body through SysMapEmailProperties.
                                            msAttData = new MemoryStream(buff);
                                            dee = new DeflateStream(msAttData, CompressionMode.Decompress);
                                            MemoryStream msContents = new MemoryStream();
                                            dee.CopyTo(msContents);
                                            strname = Encoding.UTF8.GetString(msContents.ToArray());
                                            if (f_dtTable.Columns.IndexOf("Packed_Contents") == -1)
                                                f_dtTable.Columns.Add("Packed_Contents", typeof(string));
                                            tmpdr["Packed_Contents"] = strname;
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        continue;
                                    }
                                case ItemType.Files_Name_Of_Embeeded_Binary_Data:
                                    {
                                        try
                                        {
                                            nodeType = br.ReadInt16();
                                            size = br.ReadByte();
                                            bufflen = br.ReadInt32();
                                            buff = br.ReadBytes(bufflen);
                                            // Adds at most one embedded file name per entry, using
                                            // the first non-empty name found in the payload.
                                            getEmbeededFileName(buff, ref p_embeededAtt);
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        continue;
                                    }
                                case ItemType.Picture:
                                    {
                                        try
                                        {
                                            nodeType = br.ReadInt16();
                                            size = br.ReadByte();
                                            bufflen = br.ReadInt32();
                                            // Reads a fixed 46-byte text descriptor and ignores
                                            // bufflen. The key is taken starting four characters
                                            // past "ID=", and the chunk length is the number
                                            // starting ten characters past "DATASIZE=". Exactly
                                            // that many bytes are read as one chunk, and chunks
                                            // with the same key are kept in the order they appear.
                                            buff = br.ReadBytes(46);
                                            strname = Encoding.UTF8.GetString(buff);
                                            string IdKeyString = strname.Substring(strname.IndexOf("ID=") + 4, strname.IndexOf("DATASIZE") - (strname.IndexOf("ID=") + 6));
                                            string strDataSize = strname.Substring(strname.IndexOf("DATASIZE=") + 10, (strname.Length - 1) - (strname.IndexOf("DATASIZE=") + 11));
                                            int DataSize = Convert.ToInt32(strDataSize);
                                            byte[] _buffer = br.ReadBytes(DataSize);
                                            List<byte[]> AttData = null;
                                            if (lstTotalAttData.ContainsKey(IdKeyString))
                                            {
                                                lstTotalAttData.TryGetValue(IdKeyString, out AttData);
                                                AttData.Add(_buffer);
                                            }
                                            else
                                            {
                                                AttData = new List<byte[]>();
                                                AttData.Add(_buffer);
                                                lstTotalAttData.Add(IdKeyString, AttData);
                                            }
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        continue;
                                    }
                                // Unknown item codes are read and dropped. Their payload length is
                                // honoured, so parsing stays aligned for the next block.
                                default:
                                    {
                                        nodeType = br.ReadInt16();
                                        size = br.ReadByte();
                                        bufflen = br.ReadInt32();
                                        buff = br.ReadBytes(bufflen);
                                        strname = Encoding.UTF8.GetString(buff);
                                    }
                                    break;
                            }
                        }
                    }
                }
                // Merging happens once per mail, so attlistBytes holds one array per picture key
                // for ProcessAttachments.
                if (lstTotalAttData.Count > 0)
                    mergeAttachmentsByte(lstTotalAttData);


            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
            finally
            {
                if (null != ms)
                {
                    ms.Dispose();
                    ms = null;
                }
                if (null != br) br = null;
            }
        }

        /// <summary>
        /// Joins each key's chunks in list order into one array and appends it to attlistBytes.
        /// Arrays follow the dictionary's key order. For example, chunks of 100 and 40 bytes under
        /// one key become a single 140-byte array.
        /// </summary>
        private void mergeAttachmentsByte(Dictionary<string, List<byte[]>> AttData)
        {
            try
            {
                List<byte[]> AttachmentData = null;
                foreach (string keyid in AttData.Keys)
                {
                    AttachmentData = null;
                    AttData.TryGetValue(keyid, out AttachmentData);
                    int OverAllLength = 0;
                    for (int i = 0; i < AttachmentData.Count; i++)
                    {
                        OverAllLength = OverAllLength + AttachmentData[i].Length;
                    }
                    byte[] TempBytes = new byte[OverAllLength];
                    int Offset = 0;
                    foreach (byte[] bufferData in AttachmentData)
                    {
                        if (null != bufferData)
                        {
                            Buffer.BlockCopy(bufferData, 0, TempBytes, Offset, bufferData.Length);
                            Offset = Offset + bufferData.Length;
                        }
                    }
                    attlistBytes.Add(TempBytes);
                }

            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads repeated entries of one skipped byte, a 16-bit value, a length byte and that many
        /// name bytes. It keeps the first name that does not start with NUL, so a payload holding
        /// "\0x" then "pic" records only "pic". A name is added only when one is found.
        /// </summary>
        private void getEmbeededFileName(byte[] btByte, ref List<string> p_embeededAtt)
        {

            MemoryStream ms = null;
            BinaryReader br = null;
            string strname = null;
            try
            {
                ms = new MemoryStream(btByte);
                br = new BinaryReader(ms);
                while (ms.Position < btByte.Length)
                {
                    Int32 Dummy = br.ReadByte();
                    Int16 Version = br.ReadInt16();
                    Int32 length = br.ReadByte();
                    Byte[] bufferName = br.ReadBytes(length);
                    string namedatas = Encoding.UTF8.GetString(bufferName);

                    if (!namedatas.StartsWith("\0", StringComparison.Ordinal))
                    {
                        if (string.IsNullOrEmpty(strname))
                            strname = namedatas;
                    }
                }
                if (!string.IsNullOrEmpty(strname))
                    p_embeededAtt.Add(strname);

            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());

            }
            finally
            {
                if (null != ms)
                {
                    ms.Dispose();
                    ms = null;
                }
                if (null != br) br = null;
            }
        }

        /// <summary>
        /// Adds one row holding the mail's header fields. Parsing starts after the 8-byte marker
        /// and length prefix and stops at the 0x464C4F41 footer or at the end. Each field is a
        /// 16-bit item code plus a width byte. Widths 2 and 3 mean a 16-bit value, 4 means a 32-bit
        /// value, and 5 or 8 mean a 32-bit length followed by that many bytes. The row is added
        /// only at the end, so the columns can grow while it fills.
        /// </summary>
        unsafe private void readFirstNodeRSBlock(byte[] btFirstBlock, ref DataTable f_dtTable)
        {

            MemoryStream ms = null;
            BinaryReader br = null;
            DataRow tmpdr = f_dtTable.NewRow();
            try
            {
                ms = new MemoryStream(btFirstBlock);
                br = new BinaryReader(ms);
                br.BaseStream.Position += 8;
                while (br.BaseStream.Position < btFirstBlock.Length)
                {
                    if (m_blStProcess) { break; }
                    // Reads ahead four bytes for the footer and steps back when it is not there,
                    // because a field starts with a 16-bit code rather than a 32-bit value.
                    if (br.ReadInt32() == 0x464C4F41)
                    {
                        break;
                    }
                    br.BaseStream.Position -= 4;
                    Int16 type = br.ReadInt16();
                    Int32 Count = 0;
                    string strname = null;
                    byte[] buff = null;
                    switch ((ItemType)type)
                    {
                        // For this code the width byte is itself a byte count, and that many bytes
                        // are skipped.
                        case ItemType.unknown:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    br.ReadBytes(Count);

                                }
                                catch (Exception ex)
                                { }
                                break;
                            }
                        case ItemType.Number_Of_Subrecords:
                            {
                                try
                                {
                                    int Number = 0;
                                    Count = br.ReadByte();
                                    // The count is stored as 16 bits for width 2 and as one byte
                                    // for width 1; any other width stores 0.
                                    if (Count == 0x02)
                                        Number = br.ReadInt16();
                                    else if (Count == 0x01)
                                        Number = br.ReadByte();
                                    if (f_dtTable.Columns.IndexOf("Number_Of_Subrecords") == -1)
                                        f_dtTable.Columns.Add("Number_Of_Subrecords", typeof(int));
                                    tmpdr["Number_Of_Subrecords"] = Number;
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.Holds_Same_MagicPattern_As_Envelop:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    Int32 HoldsSameMagicpattern = br.ReadInt32();
                                    if (f_dtTable.Columns.IndexOf("Holds_Same_MagicPattern_As_Envelop") == -1)
                                        f_dtTable.Columns.Add("Holds_Same_MagicPattern_As_Envelop", typeof(Int32));
                                    tmpdr["Holds_Same_MagicPattern_As_Envelop"] = HoldsSameMagicpattern;
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.Date_Time:
                            {
                                string strDateTime = null;
                                try
                                {
                                    Count = br.ReadByte();
                                    // The text is cut down to its date, time and any AM/PM by
                                    // readDateTimeString. It is parsed with the current culture
                                    // and converted to universal time. Text that does not parse
                                    // stores DateTime.MinValue, and width 4 just skips a 32-bit
                                    // value.
                                    if (Count == 0x05 || Count == 0x08)
                                    {
                                        Int32 Length = br.ReadInt32();
                                        buff = br.ReadBytes(Length);
                                        strDateTime = readDateTimeString(buff);
                                        strDateTime = strDateTime.TrimEnd(new char[] { '\0' }).Trim();
                                        DateTime datTest = DateTime.MinValue;
                                        DateTime.TryParse(strDateTime, System.Threading.Thread.CurrentThread.CurrentCulture, DateTimeStyles.AdjustToUniversal, out datTest);
                                        f_dtTable.Columns.Add("Date_Time", typeof(DateTime));
                                        tmpdr["Date_Time"] = datTest;
                                    }
                                    else
                                    {
                                        if (Count == 0x04)
                                            br.ReadInt32();
                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.Subject_1:
                            {
                                try
                                {
                                    Count = br.ReadByte();

                                    if (Count == 0x05 || Count == 0x08)
                                    {
                                        Int32 Length = br.ReadInt32();
                                        buff = br.ReadBytes(Length);
                                        strname = System.Text.Encoding.UTF8.GetString(buff);
                                        if (f_dtTable.Columns.IndexOf("Subject_1") == -1)
                                            f_dtTable.Columns.Add("Subject_1", typeof(string));
                                        tmpdr["Subject_1"] = strname;
                                    }
                                    else
                                    {
                                        if (Count == 0x04)
                                            br.ReadInt32();
                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.From:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x05 || Count == 0x08)
                                    {
                                        Int32 Length = br.ReadInt32();
                                        buff = br.ReadBytes(Length);
                                        strname = System.Text.Encoding.UTF8.GetString(buff);
                                        if (f_dtTable.Columns.IndexOf("From") == -1)
                                            f_dtTable.Columns.Add("From", typeof(string));
                                        tmpdr["From"] = strname;
                                    }
                                    else
                                    {
                                        if (Count == 0x04)
                                            br.ReadInt32();
                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.To:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x05 || Count == 0x08)
                                    {
                                        Int32 Length = br.ReadInt32();
                                        buff = br.ReadBytes(Length);
                                        // Recipients are separated by newlines in the data and are
                                        // stored comma-separated; for example "a\nb" becomes
                                        // "a,b".
                                        strname = System.Text.Encoding.UTF8.GetString(buff).Replace('\n', ',');
                                        if (f_dtTable.Columns.IndexOf("To") == -1)
                                            f_dtTable.Columns.Add("To", typeof(string));
                                        tmpdr["To"] = strname;
                                    }
                                    else
                                    {
                                        if (Count == 0x04)
                                            br.ReadInt32();
                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.CC:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x05 || Count == 0x08)
                                    {
                                        Int32 Length = br.ReadInt32();
                                        buff = br.ReadBytes(Length);
                                        strname = System.Text.Encoding.UTF8.GetString(buff).Replace('\n', ',');
                                        if (f_dtTable.Columns.IndexOf("CC") == -1)
                                            f_dtTable.Columns.Add("CC", typeof(string));
                                        tmpdr["CC"] = strname;
                                    }
                                    else
                                    {
                                        if (Count == 0x04)
                                            br.ReadInt32();
                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.Bcc:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x05 || Count == 0x08)
                                    {
                                        Int32 Length = br.ReadInt32();
                                        buff = br.ReadBytes(Length);
                                        strname = System.Text.Encoding.UTF8.GetString(buff).Replace('\n', ',');
                                        if (f_dtTable.Columns.IndexOf("Bcc") == -1)
                                            f_dtTable.Columns.Add("Bcc", typeof(string));
                                        tmpdr["Bcc"] = strname;
                                    }
                                    else
                                    {
                                        if (Count == 0x04)
                                            br.ReadInt32();
                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.Subject:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x05 || Count == 0x08)
                                    {
                                        Int32 Length = br.ReadInt32();
                                        buff = br.ReadBytes(Length);
                                        strname = System.Text.Encoding.UTF8.GetString(buff);
                                        if (f_dtTable.Columns.IndexOf("Subject") == -1)
                                            f_dtTable.Columns.Add("Subject", typeof(string));
                                        tmpdr["Subject"] = strname;
                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        // The value is read only to step past it; nothing is stored.
                        case ItemType.Mail_From_Outside_Or_Inside_Aol:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x02 || Count == 0x03)
                                        br.ReadInt16();
                                    else if (Count == 0x04)
                                        br.ReadInt32();
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.replyTo:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x05 || Count == 0x08)
                                    {
                                        Int32 Length = br.ReadInt32();
                                        buff = br.ReadBytes(Length);
                                        strname = System.Text.Encoding.UTF8.GetString(buff);
                                        if (f_dtTable.Columns.IndexOf("replyTo") == -1)
                                            f_dtTable.Columns.Add("replyTo", typeof(string));
                                        tmpdr["replyTo"] = strname;
                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.Recipient_Of_This_Mail:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x05 || Count == 0x08)
                                    {
                                        Int32 Length = br.ReadInt32();
                                        buff = br.ReadBytes(Length);
                                        strname = System.Text.Encoding.UTF8.GetString(buff);
                                        if (f_dtTable.Columns.IndexOf("Recipient_Of_This_Mail") == -1)
                                            f_dtTable.Columns.Add("Recipient_Of_This_Mail", typeof(string));
                                        tmpdr["Recipient_Of_This_Mail"] = strname;

                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.Mail_From_Outside_Or_Inside_Aol_2:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x02 || Count == 0x03)
                                        br.ReadInt16();
                                    else if (Count == 0x04)
                                        br.ReadInt32();
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        // The recipient count is stored as 16 bits for widths 2 and 3 and as 32
                        // bits for width 4. Both forms go into the same int column.
                        case ItemType.Count_Of_To_Recipient:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x02 || Count == 0x03)
                                    {
                                        int CountOfToRecipient = br.ReadInt16();
                                        if (f_dtTable.Columns.IndexOf("Count_Of_To_Recipient") == -1)
                                            f_dtTable.Columns.Add("Count_Of_To_Recipient", typeof(int));
                                        tmpdr["Count_Of_To_Recipient"] = CountOfToRecipient;


                                    }
                                    else if (Count == 0x04)
                                    {
                                        int CountOfToRecipient = br.ReadInt32();
                                        if (f_dtTable.Columns.IndexOf("Count_Of_To_Recipient") == -1)
                                            f_dtTable.Columns.Add("Count_Of_To_Recipient", typeof(int));
                                        tmpdr["Count_Of_To_Recipient"] = CountOfToRecipient;
                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.Count_Of_CC_Recipient:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x02 || Count == 0x03)
                                    {
                                        int CountOfCCRecipient = br.ReadInt16();
                                        if (f_dtTable.Columns.IndexOf("Count_Of_CC_Recipient") == -1)
                                            f_dtTable.Columns.Add("Count_Of_CC_Recipient", typeof(int));
                                        tmpdr["Count_Of_CC_Recipient"] = CountOfCCRecipient;


                                    }
                                    else if (Count == 0x04)
                                    {
                                        int CountOfCCRecipient = br.ReadInt32();
                                        if (f_dtTable.Columns.IndexOf("Count_Of_CC_Recipient") == -1)
                                            f_dtTable.Columns.Add("Count_Of_CC_Recipient", typeof(int));
                                        tmpdr["Count_Of_CC_Recipient"] = CountOfCCRecipient;
                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.Embedded_Picture:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x02 || Count == 0x03)
                                    {
                                        int Check = br.ReadInt16();
                                        if (f_dtTable.Columns.IndexOf("Embedded_Picture") == -1)
                                            f_dtTable.Columns.Add("Embedded_Picture", typeof(bool));
                                        // Only a value of 1 counts as true; any other value stores
                                        // false.
                                        tmpdr["Embedded_Picture"] = Check == 0x01 ? true : false;

                                    }
                                    else if (Count == 0x04)
                                    {
                                        int Check = br.ReadInt32();
                                        if (f_dtTable.Columns.IndexOf("Embedded_Picture") == -1)
                                            f_dtTable.Columns.Add("Embedded_Picture", typeof(bool));
                                        tmpdr["Embedded_Picture"] = Check == 0x01 ? true : false;
                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }
                        case ItemType.Date_Time_Of_Mail:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x04)
                                    {
                                        // The four raw bytes are stored as UTF-8 text, not
                                        // converted to a date.
                                        buff = br.ReadBytes(4);
                                        strname = System.Text.Encoding.UTF8.GetString(buff);
                                        f_dtTable.Columns.Add("Date_Time_Of_Mail", typeof(string));
                                        tmpdr["Date_Time_Of_Mail"] = strname;
                                    }
                                }
                                catch (Exception ex)
                                { }
                                break;
                            }
                        // Unknown codes are skipped by width: 2 or 3 skips 2 bytes, 4 skips 4, and
                        // 5 or more skips a length-prefixed payload. Widths 0 and 1 skip nothing
                        // beyond the width byte.
                        default:
                            {
                                try
                                {
                                    Count = br.ReadByte();
                                    if (Count == 0x02 || Count == 0x03)
                                        br.ReadInt16();
                                    else if (Count == 0x04)
                                        br.ReadInt32();
                                    else if (Count >= 0x05)
                                    {
                                        Int32 sizebuff = br.ReadInt32();
                                        br.ReadBytes(sizebuff);
                                    }
                                }
                                catch (Exception ex) { }
                                break;
                            }

                    }
                }

                f_dtTable.Rows.Add(tmpdr);
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
            finally
            {
                if (null != ms)
                {
                    ms.Dispose(); ms = null;
                }
                if (null != br) { br = null; }
            }
        }

        /// <summary>
        /// Copies the first two space-separated tokens, then letters A or P from a third token, and
        /// returns that text with the trailing whitespace trimmed. Each token keeps the byte that
        /// ended it plus one added space. For example, "12 34 PM x" yields "12  34  PM", while "12
        /// 34 GMT" yields "12  34". The text appended after strMailDate is computed is not part of
        /// the result.
        /// </summary>
        private string readDateTimeString(byte[] btByte)
        {
            string strMailDate = null;
            MemoryStream ms = null;
            BinaryReader br = null;
            StringBuilder sb = null;
            string aftch = null;
            byte Chk = 0;
            try
            {
                sb = new StringBuilder();
                ms = new MemoryStream(btByte);
                br = new BinaryReader(ms);
                try
                {
                    Chk = br.ReadByte();
                    while (Chk != 32 && ms.Position < btByte.Length)
                    {
                        sb.Append(Char.ConvertFromUtf32(Chk));
                        Chk = br.ReadByte();
                    }
                }
                catch (Exception ex)
                {
                }
                sb.Append(Char.ConvertFromUtf32(Chk));
                sb.Append(" ");
                try
                {
                    Chk = 0;
                    Chk = br.ReadByte();
                    while (Chk != 32 && ms.Position < btByte.Length)
                    {
                        sb.Append(Char.ConvertFromUtf32(Chk));
                        Chk = br.ReadByte();
                    }
                }
                catch (Exception ex)
                {
                }
                sb.Append(Char.ConvertFromUtf32(Chk));

                sb.Append(" ");
                int iDateLength = sb.Length;
                try
                {
                    Chk = br.ReadByte();
                    while (Chk != 32 && ms.Position < btByte.Length)
                    {
                        aftch = Char.ConvertFromUtf32(Chk);
                        if (aftch != "." && (aftch.Equals("A", StringComparison.OrdinalIgnoreCase) || aftch.Equals("P", StringComparison.OrdinalIgnoreCase)))
                            sb.Append(aftch);
                        else
                            break;
                        Chk = br.ReadByte();
                    }
                }
                catch (Exception ex)
                {
                }
                // The byte that ended the meridiem loop, such as the 'M' after 'P', is appended
                // only when at least one A or P was kept.
                if (iDateLength < sb.Length)
                    sb.Append(Char.ConvertFromUtf32(Chk));

                strMailDate = sb.ToString().TrimEnd(new char[] { });

                sb.Append(" ");
                try
                {
                    Chk = br.ReadByte();
                    while (br.BaseStream.Position < btByte.Length)
                    {
                        sb.Append(Char.ConvertFromUtf32(Chk));
                        Chk = br.ReadByte();
                    }
                }
                catch (Exception ex)
                {
                }
                sb.Append(Char.ConvertFromUtf32(Chk));
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
            finally
            {
                if (null != ms)
                {
                    ms.Dispose(); ms = null;
                }
                if (null != br) { br = null; }
            }

            return strMailDate;
        }

        /// <summary>
        /// Reads p_Size bytes from p_Offset into the caller's buffer through the shared FileStream,
        /// which also moves m_objBReader's position. It returns false only when an exception is
        /// thrown.
        /// </summary>
        public bool getBuffer(Int64 p_Offset, Int32 p_Size, ref byte[] p_BlockBuffer)
        {
            bool ret = false;
            try
            {
                m_objFS.Position = p_Offset;
                m_objFS.Read(p_BlockBuffer, 0, p_Size);
                ret = true;
            }
            catch (Exception e)
            {
                ret = false;
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
            return ret;
        }



        /// <summary>
        /// Treats the mail ID as a position in m_indexTblOffsetList, which is the Data index
        /// raiseEmailFoundEvent put in each MailID. It runs the same record parsing as
        /// ProcessFolderItems and sets the folder path from the mail's folder when that folder is
        /// known. It returns null when the record or payload marker does not match, on error, or
        /// when the filter rejects the mail.
        /// </summary>
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            Mail sysMail = null;
            DataTable dtTable = null;

            byte[] _sourceData = null;

            MemoryStream ms = null;
            BinaryReader br = null;
            List<string> lstAttNames = new List<string>();
            List<string> lstEmbeededAttName = new List<string>();
            try
            {
                dtTable = new DataTable();
                Int32 mailID = Convert.ToInt32(p_objMailId.m_strMailID);
                Int64 mailOffset = m_indexTblOffsetList[mailID];

                m_objBReader.BaseStream.Position = mailOffset;

                Int32 instance = m_objBReader.ReadInt32();
                if (21330 == instance)
                {
                    Int32 tOutSize = m_objBReader.ReadInt32();
                    _sourceData = new Byte[tOutSize];

                    if (getBuffer(m_objBReader.BaseStream.Position, tOutSize, ref _sourceData))
                    {
                        ms = new MemoryStream(_sourceData);
                        br = new BinaryReader(ms);

                        int readExtHeader = br.ReadInt32();
                        if (readExtHeader == 0x484C4F41)
                        {
                            int Headersize = br.ReadInt32();
                            Byte[] HeaderBytes = new Byte[Headersize];
                            br.BaseStream.Position -= 8;
                            Array.Copy(_sourceData, HeaderBytes, Headersize);
                            readFirstNodeRSBlock(HeaderBytes, ref dtTable);

                            int ItemSize = _sourceData.Length - Headersize;
                            Byte[] ItemBytes = new Byte[ItemSize];
                            Array.Copy(_sourceData, Headersize, ItemBytes, 0, ItemSize);
                            readSubNodeBlock(ItemBytes, ref dtTable, ref lstAttNames, ref lstEmbeededAttName);

                            sysMail = new Mail();

                            Folder folder = getFolderObject(p_objMailId.m_objFolderID);
                            if (null != folder)
                                sysMail.m_strFolderPath = folder.m_folderPath;

                            sysMail.m_objMailID = p_objMailId;
                            // sysMail is passed by reference so that ProcessSingleMail can set it
                            // to null when the filter rejects it.
                            ProcessSingleMail(p_objGetParams, ref dtTable, ref sysMail, tOutSize, ref lstAttNames, ref lstEmbeededAttName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
            finally
            {
                if (null != ms)
                {
                    ms.Dispose(); ms = null;
                }
                if (null != br) { br = null; }
            }

            return sysMail;

        }

        /// <summary>
        /// Fills the mail's properties and attachments, then applies the email filter when one is
        /// given. A rejected mail is set to null. A kept mail is always written as an EML file,
        /// whatever blIscreateEml holds, named with a random non-negative index so repeated
        /// requests get different file names.
        /// </summary>
        private void ProcessSingleMail(GetParams p_GetParam, ref DataTable f_dtTable, ref Mail p_objMail,
            int p_ItemSize, ref List<string> p_AttachName, ref List<string> p_EmbeededAtt)
        {
            Random objRandom = null;
            bool blMailMatch = false;
            SysReader2CommanMethods objMailApplyFilter = null;
            try
            {

                p_objMail.Size = p_ItemSize;

                SysMapEmailProperties(ref p_objMail, ref f_dtTable);

                ProcessAttachments(ref p_objMail, ref p_AttachName, ref p_EmbeededAtt);


                if (null != p_GetParam && null != p_GetParam.ObjectFilter && p_GetParam.ObjectFilter.bIsEmailFilter)
                {
                    objMailApplyFilter = new SysReader2CommanMethods();
                    objMailApplyFilter.applyFilter(ref blMailMatch, p_GetParam, p_objMail, MailItemType.EMAIL);
                    if (false == blMailMatch)
                    {
                        p_objMail = null;
                    }
                    else
                    {
                        objRandom = new Random();
                        uint iRandom = (uint)objRandom.Next();
                        createEml(p_objMail, iRandom);
                    }

                }
                else
                {
                    objRandom = new Random();
                    uint iRandom = (uint)objRandom.Next();
                    createEml(p_objMail, iRandom);
                }
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
            finally
            {
                objMailApplyFilter = null;
                objRandom = null;
            }
        }

        /// <summary>
        /// Named attachments get only a file name. Embedded ones get the text after the last '/' as
        /// file name and their full name as Content-ID, they are marked hidden, and body references
        /// are rewritten to "CID:" plus the name. For example, "img/a.png" becomes file "a.png",
        /// and the body text "img/a.png" becomes "CID:img/a.png".
        /// </summary>
        private void ProcessAttachments(ref Mail p_objMail, ref List<string> p_AttachName, ref List<string> p_EmbeededAtt)
        {
            try
            {
                p_objMail.Attachments = new System.Collections.ArrayList();
                for (int i = 0; i < p_AttachName.Count; i++)
                {
                    Attachment attTmp = new Attachment();
                    attTmp.FileName = p_AttachName[i];
                    p_objMail.Attachments.Add(attTmp);
                }

                for (int i = 0; i < p_EmbeededAtt.Count; i++)
                {

                    Attachment newAtt = new Attachment();
                    newAtt.FileName = p_EmbeededAtt[i].Remove(0, p_EmbeededAtt[i].LastIndexOf('/') + 1);
                    p_objMail.HTMLBody = p_objMail.HTMLBody.Replace(p_EmbeededAtt[i], "CID:" + p_EmbeededAtt[i]);
                    // Picture data is matched to embedded names by position, so the i-th merged
                    // array goes to the i-th name. A name with no array at that position gets no
                    // content.
                    if (null != attlistBytes && attlistBytes.Count > i)
                    {
                        newAtt.AsArray = attlistBytes[i];
                        newAtt.FileSize = attlistBytes[i].Length;
                    }
                    newAtt.Hidden = true;
                    newAtt.ContentID = p_EmbeededAtt[i];
                    p_objMail.Attachments.Add(newAtt);
                }
                // Clearing all three lists keeps one mail's attachments from carrying over to the
                // next mail parsed by this instance.
                p_AttachName.Clear();
                p_EmbeededAtt.Clear();
                attlistBytes.Clear();
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
        }

        private int getPercentage()
        {
            int iPercent = 0;

            if (0 != m_iTotalItemsObject)
            {
                iPercent = 20 + ((m_iTotalItemsObject * 20) / m_iTotalItemsObject);
            }

            return iPercent;
        }


        /// <summary>
        /// Calendar, contact, distribution list, journal, note and task retrieval are not
        /// implemented by this reader; each of these methods throws NotSupportedException.
        /// </summary>
        public TORTEZA.SysMessagingItems.AppointmentItem GetCalendar(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            throw new NotSupportedException();
        }
        public uint GetCalendarList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            throw new NotSupportedException();
        }

        public ContactItem GetContact(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, ContactID p_objContactID)
        {
            throw new NotSupportedException();
        }
        public uint GetContactList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            throw new NotSupportedException();
        }

        public uint GetDistributionItemsList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            throw new NotSupportedException();
        }

        public DistListItem GetDistributionList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            throw new NotSupportedException();
        }

        public TORTEZA.SysMessagingItems.JournalItem GetJournal(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, JournalID p_objJournalID)
        {
            throw new NotSupportedException();
        }
        public uint GetJournalList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Batch mail retrieval is not supported; single mails come through GetMail with GetParams,
        /// and folders through GetFolderItems.
        /// </summary>
        public uint GetMailList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, MailID[] p_objMailId)
        {
            throw new NotSupportedException();
        }

        public NoteItem GetNote(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, NoteID p_objNoteID)
        {
            throw new NotSupportedException();
        }
        public uint GetNoteList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            throw new NotSupportedException();
        }

        public TaskItem GetTask(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TaskID p_objTaskID)
        {
            throw new NotSupportedException();
        }
        public uint GetTaskList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Serialization, full folder or mailbox listing and attachment lookup by ID all throw;
        /// folders and the mailbox are reported only through the events Scan raises.
        /// </summary>
        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            throw new NotSupportedException();
        }

        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            throw new NotSupportedException();
        }

        public uint GetAllMailBoxes()
        {
            throw new NotSupportedException();
        }

        public Attachment GetAttachment(TORTEZA.SysMessagingItems.AttachmentID p_objAttachmentID)
        {
            throw new NotSupportedException();
        }

        public uint GetAttachmentsFromAttachmentIds(TORTEZA.SysMessagingItems.AttachmentID[] p_objAttachmentIds)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only the GetParams overload of GetMail is implemented; this overload throws.
        /// </summary>
        public Mail GetMail(MailID p_objMailId)
        {
            throw new NotSupportedException();
        }

        public uint GetMailList(MailID[] p_objMailId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws even though m_ReaderGuid holds the reader's GUID; callers read that property
        /// instead.
        /// </summary>
        public Guid GetReaderGuid()
        {
            throw new NotSupportedException();
        }

        public string GetReaderSubType()
        {
            throw new NotSupportedException();
        }

        public bool Serialize(string p_strSerialiseFilePath)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sets the stop flag and returns true right away; running loops see the flag the next time
        /// they check it and stop early.
        /// </summary>
        public bool StopProcess()
        {
            raiseStopEvent(true);
            return true;
        }
        private void raiseStopEvent(bool p_StopProcess)
        {
            try
            {
                m_blStProcess = p_StopProcess;
            }
            catch (Exception e)
            {
                m_ObjLog.Error(e.Message);
                m_ObjLog.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Only clears m_blReset; the loaded dictionaries, the open stream and the stop flag stay
        /// as they are.
        /// </summary>
        public void Reset()
        {
            m_blReset = false;
        }
        /// <summary>
        /// Runs before any instance is created, registering the assembly resolver and creating the
        /// shared logger named "PFC Reader" that every catch block writes to.
        /// </summary>
        static PFCReader()
        {
            AssemblyResolving.AssemblyResolver.RegisterResolver();
            m_ObjLog = LogManager.GetLogger("PFC Reader");
        }
        #endregion
        #endregion
        #endregion
    }
}
