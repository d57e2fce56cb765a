// Stand-in for the reader interfaces of the TORTEZA MailExaminer host SDK, which can't be had here:
// only the members that the PFC reader and its example use.
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader
{
    public delegate void FolderItemsCompletion(ClsFolderCompletion p_objFolderCompletion);
    public delegate void AttachmentFound(Attachment p_objAttachment);
    public delegate void FolderFound(Folder p_objFolder);
    public delegate void MailFound(Mail p_objMail);
    public delegate void MailboxFound(Mailbox p_objMailbox);
    public delegate void UpdatePercentage(int p_iPercentage);
    public delegate void CalendarFound(AppointmentItem p_objItem);
    public delegate void ContactFound(ContactItem p_objItem);
    public delegate void DistributionListFound(DistListItem p_objItem);
    public delegate void JournalFound(JournalItem p_objItem);
    public delegate void NoteFound(NoteItem p_objItem);
    public delegate void TaskFound(TaskItem p_objItem);

    public interface IReader
    {
        event FolderItemsCompletion eFolderItemsCompletion;
        event FolderFound eGetFolder;
        event MailFound eGetMail;
        event MailboxFound eGetMailbox;
        event UpdatePercentage eGetPercentage;

        bool Scan(ScanParams p_objParam);
        uint GetFolderItems(FolderID p_objFolderIds);
        bool StopProcess();
    }
}

namespace TORTEZA.Reader.Reader2
{
    public interface IReader2 : IReader
    {
        uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds);
        Mail GetMail(GetParams p_objGetParams, MailID p_objMailId);
    }
}
