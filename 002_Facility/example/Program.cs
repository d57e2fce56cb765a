/*
 * Loads the PFC reader by reflection and builds it with a key, the input file and the output
 * folder. It then hooks its mailbox, folder, mail and completion events and calls Scan. After that
 * it asks for each folder's mails in turn. The folder list is filled only by the eGetFolder
 * handler, so every handler must be attached before Scan. The code expects the scan to report its
 * folders through that event before the loop over them starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace PfcExample
{
    // The host's part: loads the reader by reflection, listens to its events and asks for every folder's mails.
    internal class Program
    {
        private const string ReaderKey = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";

        private static int Main(string[] args)
        {
            // Exit codes are 2 for bad usage, 1 when Scan fails and 0 otherwise.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: PfcExample FILE.pfc OUT-FOLDER [SUBJECT-TEXT]");
                return 2;
            }
            // This creates any missing parent folders and does nothing if the folder already
            // exists.
            Directory.CreateDirectory(args[1]);

            Type readerType = Assembly.Load("PFC_Reader").GetType("PrinoVex.Recovery.PfcFileReader.PFCReader");
            // NonPublic in the binding flags lets a non-public constructor match too. The
            // arguments go in the order key, input file, output folder.
            IReader2 reader = (IReader2)Activator.CreateInstance(readerType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { ReaderKey, args[0], args[1] }, null);

            List<FolderID> folders = new List<FolderID>();
            reader.eGetMailbox += mailbox => Console.WriteLine("Mailbox: {0}", mailbox.m_strMailboxName);
            reader.eGetFolder += folder =>
            {
                folders.Add(folder.m_objFolderID);
                Console.WriteLine("Folder {0}: {1}", folder.m_objFolderID.m_strFolderID, folder.m_folderPath);
            };
            reader.eGetMail += mail =>
            {
                List<string> names = new List<string>();
                foreach (Attachment attachment in mail.Attachments)
                    names.Add(attachment.FileName);
                Console.WriteLine("  Mail in folder {0}: From {1}; To {2}; Subject {3}; Received {4:u}; Attachments [{5}]; EML {6}",
                    mail.m_objMailID.m_objFolderID.m_strFolderID, mail.SenderEmailAddress, mail.To, mail.Subject,
                    mail.ReceivedDateTime, string.Join(", ", names), mail.m_strEMLFilePath);
            };
            reader.eFolderItemsCompletion += completion =>
                Console.WriteLine("Folder {0}: {1} mail(s)", completion.m_objFolderID.m_strFolderID, completion.m_uiFolderItemsCnt);

            if (!reader.Scan(new ScanParams()))
            {
                Console.Error.WriteLine("{0} is not a PFC file", args[0]);
                return 1;
            }

            // A subject filter is set only when a third argument is given; without one, no
            // ObjectFilter is set.
            GetParams getParams = new GetParams { EnumMode = Mode.LocalSave };
            if (args.Length > 2)
                getParams.ObjectFilter = new ObjectFilter { bIsEmailFilter = true, m_strSubject = args[2] };
            // Each call reports its mails through eGetMail and its count through
            // eFolderItemsCompletion.
            foreach (FolderID folderID in folders)
                reader.GetFolderItems(getParams, folderID);
            return 0;
        }
    }
}
