// Stand-in for the EML writer of the TORTEZA MailExaminer host SDK, which can't be had here:
// it writes the mail with MimeKit, its header values as they are, its HTML body and its attachments.
using System;
using MimeKit;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    public class MailManipulator
    {
        public void convertEmailItemToEml(ref Mail p_objMail, string p_strEmlFilePath, string p_strTempFolderPath)
        {
            MimeMessage message = new MimeMessage();
            addHeader(message, HeaderId.From, p_objMail.SenderEmailAddress);
            addHeader(message, HeaderId.To, p_objMail.To);
            addHeader(message, HeaderId.Cc, p_objMail.CC);
            addHeader(message, HeaderId.Bcc, p_objMail.BCC);
            addHeader(message, HeaderId.ReplyTo, p_objMail.ReplyTo);
            addHeader(message, HeaderId.Subject, p_objMail.Subject);
            addHeader(message, HeaderId.MessageId, p_objMail.InternetMessageID);

            DateTime date = DateTime.MinValue != p_objMail.SentOn ? p_objMail.SentOn : p_objMail.ReceivedDateTime;
            if (DateTime.MinValue != date)
                message.Date = date;

            BodyBuilder builder = new BodyBuilder();
            builder.HtmlBody = p_objMail.HTMLBody;
            foreach (Attachment attachment in p_objMail.Attachments)
            {
                byte[] data = attachment.AsArray ?? new byte[0];
                MimeEntity part = attachment.Hidden ? builder.LinkedResources.Add(attachment.FileName, data) : builder.Attachments.Add(attachment.FileName, data);
                part.ContentId = attachment.ContentID;
            }
            message.Body = builder.ToMessageBody();
            message.WriteTo(p_strEmlFilePath);
        }

        private static void addHeader(MimeMessage p_message, HeaderId p_id, string p_strValue)
        {
            if (!string.IsNullOrEmpty(p_strValue))
                p_message.Headers[p_id] = p_strValue;
        }
    }
}
