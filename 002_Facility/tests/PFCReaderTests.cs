/*
 * Runs the PFC reader end to end on files made by PfcBuilder. The constructor writes a file of
 * three folders and three mails into a fresh temporary folder, opens a PFCReader on it through
 * reflection, and gathers raised folders, mails and completions into lists in raise order. Most
 * tests call Scan first, since the folder IDs they pass on come from the folders it raised.
 * Dispose deletes the temporary folder and every file written there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using MimeKit;
using PrinoVex.Recovery.PfcFileReader;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace PFC_Reader.Tests
{
    public class PFCReaderTests : IDisposable
    {
        /// <summary>
        /// Default key for the reader's constructor. The refusal test shows that an empty or
        /// different key makes construction throw.
        /// </summary>
        private const string Key = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
        private const string Header = "From: Sender1\r\nDate: Tue, 01 Dec 2026 10:30:00 +0000\r\nMessage-ID: <m1@aol.com>\r\n";
        /// <summary>
        /// Stored only deflated, through Mail.Packed, so the second mail's HTMLBody must come back
        /// equal to it after inflation.
        /// </summary>
        private static readonly string PackedBody = "<p>" + new string('x', 50000) + "</p>";

        /// <summary>
        /// Also the reader's third constructor argument, which the LocalSave test shows is where
        /// EML files are written.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private readonly IReader2 reader;
        private readonly List<Folder> folders = new List<Folder>();
        private readonly List<Mail> mails = new List<Mail>();
        private readonly List<ClsFolderCompletion> completions = new List<ClsFolderCompletion>();

        public PFCReaderTests()
        {
            // Records are numbered as added: mailbox 1, Inbox 2, Saved 3, the three mails 4 to 6,
            // and Deep 7. So the folder IDs checked in the Scan test are 2, 3 and 7.
            PfcBuilder pfc = new PfcBuilder("C:\\AOL\\Organize\\TestUser");
            int inbox = pfc.AddFolder("Inbox", 0);
            int saved = pfc.AddFolder("Saved", inbox);
            pfc.AddMail(inbox, new PfcBuilder.Mail().Field(6, "Sender1").Field(7, "alice\nbob").Field(8, "carol").Field(9, "dave")
                .Field(16, "reply@aol.com").Field(10, "Hello world").Field(5, "2026-12-01 10:30:00")
                .Block(5, Header).Block(0x0103, "<p>Body one</p>").Attachment("report.txt"));
            // This mail has no type-10 subject, so Subject must fall back to type 11. The 12-hour
            // date 02:30:00 PM must read as 14:30 local.
            pfc.AddMail(inbox, new PfcBuilder.Mail().Field(6, "Sender2").Field(11, "Fallback subject").Field(5, "2026-12-01 02:30:00 PM").Packed(PackedBody));
            // The img src names the embedded item, and the trailing name block adds a second name
            // with no data block after it. The test still expects two attachments for this mail.
            pfc.AddMail(saved, new PfcBuilder.Mail().Field(6, "Sender3").Field(10, "Saved note")
                .Block(0x0103, "<img src=\"http://x/pic.gif\">").Embedded("http://x/pic.gif", "1", new byte[] { 1, 2, 3 }).Block(0x0119, "\0\u0001\0\u000Ehttp://x/b.gif"));
            pfc.AddFolder("Deep", saved);
            reader = Open(pfc.Build());
            reader.eGetFolder += folders.Add;
            reader.eGetMail += mails.Add;
            reader.eFolderItemsCompletion += completions.Add;
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Writes the bytes to a new uniquely named .pfc file and constructs PFCReader with
        /// non-public binding, passing the key, the file and the temporary folder. Exceptions from
        /// its constructor come out wrapped in TargetInvocationException.
        /// </summary>
        private IReader2 Open(byte[] content, string key = Key)
        {
            string file = Path.Combine(dir, Guid.NewGuid() + ".pfc");
            File.WriteAllBytes(file, content);
            return (IReader2)Activator.CreateInstance(typeof(PFCReader), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { key, file, dir }, null);
        }

        private static GetParams Filter(string subject)
        {
            return new GetParams { ObjectFilter = new ObjectFilter { bIsEmailFilter = true, m_strSubject = subject } };
        }

        [Fact]
        public void Constructor_RefusesWrongOrEmptyKey()
        {
            // An empty key must surface as an ArgumentNullException inside the wrapper. The other
            // key only has to make construction fail.
            Assert.IsType<ArgumentNullException>(Assert.Throws<TargetInvocationException>(() => Open(new byte[0], "")).InnerException);
            Assert.Throws<TargetInvocationException>(() => Open(new byte[0], "{00000000-0000-0000-0000-000000000000}"));
        }

        [Fact]
        public void Scan_RaisesMailboxFoldersWithNestedPathsAndProgress()
        {
            string mailbox = null;
            List<int> percentages = new List<int>();
            reader.eGetMailbox += m => mailbox = m.m_strMailboxName;
            reader.eGetPercentage += percentages.Add;

            Assert.True(reader.Scan(new ScanParams()));

            // The mailbox record's name is a full path, but only its last segment is raised. The
            // second file shows that a bare name passes unchanged.
            Assert.Equal("TestUser", mailbox);
            Assert.Equal(new[] { "Inbox", "Inbox\\Saved", "Inbox\\Saved\\Deep" }, folders.ConvertAll(f => f.m_folderPath));
            Assert.Equal(new[] { "2", "3", "7" }, folders.ConvertAll(f => f.m_objFolderID.m_strFolderID));
            Assert.Equal(FolderType.PFC, folders[1].m_FolderType);
            // After any number of 40s are dropped, progress must be exactly 20, 60, 80 and 100, in
            // that order.
            Assert.Equal(new[] { 20, 60, 80, 100 }, percentages.FindAll(p => p != 40));

            mailbox = null;
            IReader2 plain = Open(new PfcBuilder("TestUser").Build());
            plain.eGetMailbox += m => mailbox = m.m_strMailboxName;
            plain.Scan(new ScanParams());
            Assert.Equal("TestUser", mailbox);
        }

        [Fact]
        public void Scan_ReturnsFalseForFileThatIsNotPfc()
        {
            // Text without the signature and a 3-byte file must both make Scan return false rather
            // than throw.
            Assert.False(Open(Encoding.ASCII.GetBytes("From: someone\r\n\r\nnot an AOL filing cabinet")).Scan(new ScanParams()));
            Assert.False(Open(new byte[3]).Scan(new ScanParams()));
        }

        [Fact]
        public void GetFolderItems_RaisesEachMailAndCompletionWithCount()
        {
            reader.Scan(new ScanParams());

            // Only the two Inbox mails count, not the one in its child folder Saved. The returned
            // count and the completion's count must agree.
            Assert.Equal(2u, reader.GetFolderItems(folders[0].m_objFolderID));

            Assert.Equal(new[] { "Sender1", "Sender2" }, mails.ConvertAll(m => m.SenderEmailAddress));
            Assert.Equal("2", mails[0].m_objMailID.m_objFolderID.m_strFolderID);
            Assert.Equal("2", completions[0].m_objFolderID.m_strFolderID);
            Assert.Equal(2u, completions[0].m_uiFolderItemsCnt);
            Assert.Null(mails[0].m_strEMLFilePath);
        }

        [Fact]
        public void HeaderFields_AreMappedWithSubjectFallbackAndDate()
        {
            reader.Scan(new ScanParams());
            reader.GetFolderItems(folders[0].m_objFolderID);

            Mail mail = mails[0];
            Assert.Equal("alice,bob", mail.To);
            Assert.Equal("carol", mail.CC);
            Assert.Equal("dave", mail.BCC);
            Assert.Equal("reply@aol.com", mail.ReplyTo);
            Assert.Equal("Hello world", mail.Subject);
            Assert.Equal(new DateTime(2026, 12, 1, 10, 30, 0, DateTimeKind.Local).ToUniversalTime(), mail.ReceivedDateTime);
            Assert.Equal("IPM.Note", mail.MessageClass);
            Assert.Equal("Fallback subject", mails[1].Subject);
            Assert.Equal(new DateTime(2026, 12, 1, 14, 30, 0, DateTimeKind.Local).ToUniversalTime(), mails[1].ReceivedDateTime);
        }

        [Fact]
        public void SubBlocks_GiveBodiesHeaderAndAttachments()
        {
            reader.Scan(new ScanParams());
            reader.GetFolderItems(folders[0].m_objFolderID);
            reader.GetFolderItems(folders[1].m_objFolderID);

            Assert.Equal("<p>Body one</p>", mails[0].HTMLBody);
            Assert.Equal(Header, mails[0].TransportMessageHeader);
            // SentOn comes from the header Date at +0000, converted to local time yet labelled
            // UTC, so the expected value is built the same way.
            Assert.Equal(DateTime.SpecifyKind(new DateTimeOffset(2026, 12, 1, 10, 30, 0, TimeSpan.Zero).LocalDateTime, DateTimeKind.Utc), mails[0].SentOn);
            Assert.Equal("m1@aol.com", mails[0].InternetMessageID);
            Assert.Equal("report.txt", ((Attachment)Assert.Single(mails[0].Attachments)).FileName);

            Assert.Equal(PackedBody, mails[1].HTMLBody);

            Assert.Equal(2, mails[2].Attachments.Count);
            Attachment embedded = (Attachment)mails[2].Attachments[0];
            Assert.Equal("pic.gif", embedded.FileName);
            Assert.True(embedded.Hidden);
            Assert.Equal("http://x/pic.gif", embedded.ContentID);
            Assert.Equal(new byte[] { 1, 2, 3 }, embedded.AsArray);
            Assert.Equal("<img src=\"CID:http://x/pic.gif\">", mails[2].HTMLBody);
        }

        [Fact]
        public void GetFolderItems_LocalSave_WritesOneEmlPerMail()
        {
            reader.Scan(new ScanParams());

            reader.GetFolderItems(new GetParams { EnumMode = Mode.LocalSave }, folders[0].m_objFolderID);

            // One EML per Inbox mail lands in the temporary folder. The input file's .pfc
            // extension keeps it out of the count.
            Assert.Equal(2, Directory.GetFiles(dir, "*.eml").Length);
            MimeMessage eml = MimeMessage.Load(mails[0].m_strEMLFilePath);
            Assert.Equal(dir, Path.GetDirectoryName(mails[0].m_strEMLFilePath));
            Assert.Equal("Sender1", eml.Headers[HeaderId.From]);
            Assert.Equal("Hello world", eml.Subject);
            Assert.Equal("<p>Body one</p>", eml.HtmlBody);
            Assert.Equal("report.txt", Assert.Single(eml.Attachments).ContentDisposition.FileName);
        }

        [Fact]
        public void GetFolderItems_WithEmailFilter_RaisesAndCountsOnlyMatches()
        {
            reader.Scan(new ScanParams());

            // HELLO matches Hello world, ignoring case. The mail with the subject Fallback subject
            // is neither raised nor counted.
            Assert.Equal(1u, reader.GetFolderItems(Filter("HELLO"), folders[0].m_objFolderID));

            Assert.Equal("Hello world", Assert.Single(mails).Subject);
            Assert.Equal(1u, completions[0].m_uiFolderItemsCnt);
        }

        [Fact]
        public void GetMail_ReturnsMailWithFolderPathAndEml_OrNullWhenFilterMisses()
        {
            reader.Scan(new ScanParams());
            reader.GetFolderItems(folders[1].m_objFolderID);
            MailID id = mails[0].m_objMailID;

            // Even with empty params, GetMail writes an EML, fills in the folder path and keeps
            // the MailID object it was given.
            Mail mail = reader.GetMail(new GetParams(), id);

            Assert.Equal("Saved note", mail.Subject);
            Assert.Equal("Inbox\\Saved", mail.m_strFolderPath);
            Assert.Same(id, mail.m_objMailID);
            Assert.True(File.Exists(mail.m_strEMLFilePath));
            Assert.Null(reader.GetMail(Filter("hello"), id));
        }

        [Fact]
        public void FolderAndMail_BeyondInt16IndexEntries_AreRead()
        {
            PfcBuilder pfc = new PfcBuilder("Big");
            PfcBuilder.Mail padding = new PfcBuilder.Mail();
            // 16384 padding mails under parent 0 give 16387 nodes in all. That puts Far mail's
            // content record at 16387 + 1 + 16384 = 32772, past the Int16 maximum of 32767.
            for (int i = 0; i < 16384; i++)
                pfc.AddMail(0, padding);
            pfc.AddMail(pfc.AddFolder("Far", 0), new PfcBuilder.Mail().Field(10, "Far mail"));
            IReader2 big = Open(pfc.Build());
            big.eGetFolder += folders.Add;
            big.eGetMail += mails.Add;
            big.Scan(new ScanParams());

            Assert.Equal(1u, big.GetFolderItems(folders[0].m_objFolderID));
            Assert.Equal("Far mail", big.GetMail(new GetParams(), mails[0].m_objMailID).Subject);
        }

        [Fact]
        public void StopProcess_DuringScan_StopsIt()
        {
            // Stopping from the first progress event must end the scan before any folder is
            // raised.
            reader.eGetPercentage += p => reader.StopProcess();

            reader.Scan(new ScanParams());

            Assert.Empty(folders);
        }

        [Fact]
        public void AssemblyResolver_ServesAssemblyBesideTheReaderByShortName()
        {
            // The unique name ensures that nothing else already answers the load. The copy is
            // placed beside the reader's assembly, where the resolver looks.
            string name = "ResolverProbe" + Guid.NewGuid().ToString("N");
            string path = Path.Combine(Path.GetDirectoryName(typeof(PFCReader).Assembly.Location), name + ".dll");
            File.Copy(typeof(Mail).Assembly.Location, path);

            // The test expects the resolver's result to be the very Assembly object of Mail's
            // assembly, which the copy duplicates.
            Assert.Same(typeof(Mail).Assembly, Assembly.Load(name));
            Assert.Throws<FileNotFoundException>(() => Assembly.Load("NoSuchAssembly"));
        }
    }
}
