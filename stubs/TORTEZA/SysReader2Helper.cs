// Stand-in for the filter helper of the TORTEZA MailExaminer host SDK, which can't be had here:
// an e-mail matches when its subject holds the filter's text, ignoring case.
using System;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.SysReader2Helper
{
    public class SysReader2CommanMethods
    {
        public void applyFilter(ref bool p_blMatch, GetParams p_objGetParams, Mail p_objMail, MailItemType p_itemType)
        {
            p_blMatch = (p_objMail.Subject ?? string.Empty).IndexOf(p_objGetParams.ObjectFilter.m_strSubject, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
