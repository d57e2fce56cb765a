// Stand-in for the common parameter types of the TORTEZA MailExaminer host SDK, which can't be had here.
namespace TORTEZA.MailExaminerCommon
{
    public enum Mode
    {
        Enumerate,
        LocalSave
    }

    public class ScanParams
    {
    }

    public class ObjectFilter
    {
        public bool bIsEmailFilter;
        public string m_strSubject;
    }

    public class GetParams
    {
        public Mode EnumMode;
        public ObjectFilter ObjectFilter;
    }
}
