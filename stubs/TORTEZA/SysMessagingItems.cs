// Stand-in for the messaging item types of the TORTEZA MailExaminer host SDK, which can't be had here:
// only the members that the PFC reader and its example use; the constructors keep what they are given.
using System;
using System.Collections;

namespace TORTEZA.SysMessagingItems
{
    public enum FolderType
    {
        PFC
    }

    public enum IPMClassType
    {
        note
    }

    public enum MailItemType
    {
        EMAIL
    }

    public class MailboxID
    {
        public string m_strReaderID;
        public string m_strMailboxID;

        public MailboxID(string p_strReaderID, string p_strMailboxID)
        {
            m_strReaderID = p_strReaderID;
            m_strMailboxID = p_strMailboxID;
        }
    }

    public class Mailbox
    {
        public MailboxID m_objMailboxID;
        public string m_strMailboxName;

        public Mailbox(MailboxID p_objMailboxID, string p_strMailboxName)
        {
            m_objMailboxID = p_objMailboxID;
            m_strMailboxName = p_strMailboxName;
        }
    }

    public class FolderID
    {
        public string m_strReaderID;
        public string m_strMailboxID;
        public string m_strFolderID;
        public int m_FolderType;

        public FolderID(string p_strReaderID, string p_strMailboxID, string p_strFolderID)
        {
            m_strReaderID = p_strReaderID;
            m_strMailboxID = p_strMailboxID;
            m_strFolderID = p_strFolderID;
        }
    }

    public class Folder
    {
        public FolderID m_objFolderID;
        public string m_strMailboxName;
        public string m_strParentFolderID;
        public string m_strFolderName;
        public string m_folderPath;
        public FolderType m_FolderType;

        public Folder(FolderID p_objFolderID, string p_strMailboxName, string p_strParentFolderID, string p_strFolderName)
        {
            m_objFolderID = p_objFolderID;
            m_strMailboxName = p_strMailboxName;
            m_strParentFolderID = p_strParentFolderID;
            m_strFolderName = p_strFolderName;
        }
    }

    public class ClsFolderCompletion
    {
        public FolderID m_objFolderID;
        public uint m_uiFolderItemsCnt;
    }

    public class MailID
    {
        public FolderID m_objFolderID;
        public string m_strMailID;

        public MailID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID)
        {
            m_objFolderID = new FolderID(p_strReaderID, p_strMailboxID, p_strFolderID);
            m_strMailID = p_strMailID;
        }
    }

    public class Attachment
    {
        public string FileName;
        public byte[] AsArray;
        public int FileSize;
        public bool Hidden;
        public string ContentID;
    }

    public class Mail
    {
        public MailID m_objMailID;
        public string m_strFolderPath;
        public string m_strEMLFilePath;
        public IPMClassType m_objIPMClassType;
        public string MessageClass;
        public int Size;
        public string SenderEmailAddress;
        public string To;
        public string CC;
        public string BCC;
        public string ReplyTo;
        public string Subject;
        public string TransportMessageHeader;
        public string HTMLBody;
        public string EmbededFileName;
        public DateTime ReceivedDateTime;
        public DateTime SentOn;
        public string InternetMessageID;
        public ArrayList Attachments;
    }

    public class AttachmentID { }
    public class AppointmentID { }
    public class AppointmentItem { }
    public class ContactID { }
    public class ContactItem { }
    public class DistributionListID { }
    public class DistListItem { }
    public class JournalID { }
    public class JournalItem { }
    public class NoteID { }
    public class NoteItem { }
    public class TaskID { }
    public class TaskItem { }
}
