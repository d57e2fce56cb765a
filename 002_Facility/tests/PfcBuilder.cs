/*
 * Collects nodes and built mail contents as the test adds them, then writes the whole file in
 * Build. Nodes get 1-based record numbers in add order, and all content records follow them. Build
 * can therefore compute every offset before it writes the index and then the records in the same
 * order. AddFolder points the parent's Child at the new folder, so a later child of the same
 * parent replaces the link.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using PrinoVex.Recovery.PfcFileReader;

namespace PFC_Reader.Tests
{
    // Builds the bytes of a .pfc file: the AOLVM100 signature, the index table, the RS records
    // of the mailbox, its folders and mail nodes, and each mail's AOLH/AOLF content record.
    internal class PfcBuilder
    {
        /// <summary>
        /// These are written as raw little-endian ints. Every node record and every content record
        /// opens with RS.
        /// </summary>
        private const int AOLH = 0x484C4F41, AOLF = 0x464C4F41, RS = 21330;

        // The reader's own node; Data holds the index of the mail's content, -1 for none.
        private readonly List<ItemNode> nodes = new List<ItemNode>();
        private readonly List<byte[]> contents = new List<byte[]>();

        public PfcBuilder(string mailboxName)
        {
            // The mailbox is record 1, with parent 0 and no content.
            AddNode(mailboxName, 1, 0, -1);
        }

        // Returns the folder's record index, which is also its folder ID.
        public int AddFolder(string name, int parent)
        {
            if (parent > 0)
            {
                // The node is copied out, patched and stored back, so the change holds even if
                // ItemNode is a value type. nodes.Count + 1 is the number the new folder is about
                // to get.
                ItemNode parentNode = nodes[parent - 1];
                parentNode.Child = nodes.Count + 1;
                nodes[parent - 1] = parentNode;
            }
            return AddNode(name, 0, parent, -1);
        }

        public void AddMail(int folder, Mail mail)
        {
            contents.Add(mail.Build());
            AddNode("", 1, folder, contents.Count - 1);
        }

        private int AddNode(string name, int icon, int parent, int content)
        {
            nodes.Add(new ItemNode { FolderName = name, Icon_Id = icon, Parent = parent, Data = content });
            return nodes.Count;
        }

        public byte[] Build()
        {
            int count = nodes.Count + contents.Count;
            // The 40 bytes cover the 8-byte signature, the 8, 4, 4 and 12 header bytes, and the
            // closing zero int of the index. The test file's 7 nodes and 3 contents put the first
            // record at 40 + 4 * 10 = 80.
            int offset = 40 + 4 * count;
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("AOLVM100"));
            w.Write(0L);
            w.Write(20);
            w.Write(86866);
            w.Write(new byte[12]);
            // Every node record is 134 bytes: 26 bytes before the name, the name padded to byte
            // 114, then 20 bytes of data, zeros, parent and child.
            for (int i = 0; i < nodes.Count; i++, offset += 134)
                w.Write(offset);
            foreach (byte[] content in contents)
            {
                w.Write(offset);
                offset += 8 + content.Length;
            }
            w.Write(0);
            foreach (ItemNode node in nodes)
            {
                long start = ms.Position;
                w.Write(RS);
                w.Write(126);
                w.Write(new byte[6]);
                w.Write(node.Icon_Id);
                w.Write(0L);
                w.Write(Encoding.ASCII.GetBytes(node.FolderName + "\0"));
                // A name over 87 ASCII characters would make this size negative and throw.
                w.Write(new byte[start + 114 - ms.Position]);
                // Content i is record nodes.Count + 1 + i, since the contents follow all the
                // nodes. A value of 0 marks a node without content.
                w.Write(node.Data < 0 ? 0 : nodes.Count + 1 + node.Data);
                w.Write(0L);
                w.Write(node.Parent);
                w.Write(node.Child);
            }
            foreach (byte[] content in contents)
            {
                w.Write(RS);
                w.Write(content.Length);
                w.Write(content);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Field and Block append to separate streams, so calls can interleave while Build still
        /// puts every field before every block.
        /// </summary>
        internal class Mail
        {
            private readonly MemoryStream fields = new MemoryStream();
            private readonly MemoryStream blocks = new MemoryStream();

            // A header field of the first block: From 6, To 7, CC 8, Bcc 9, Subject 10, Subject_1 11, Reply-To 16, date 5.
            public Mail Field(short type, string value)
            {
                BinaryWriter w = new BinaryWriter(fields);
                byte[] bytes = Encoding.UTF8.GetBytes(value);
                w.Write(type);
                w.Write((byte)5);
                w.Write(bytes.Length);
                w.Write(bytes);
                return this;
            }

            // A sub-block: body 0x0103, packed body 0x0100, mail header 5, attachment 1, embedded names 0x0119, embedded data 0x0111.
            public Mail Block(short kind, byte[] data)
            {
                BinaryWriter w = new BinaryWriter(blocks);
                w.Write(AOLH);
                // The length counts the 16 bytes from this field up to the data, plus the data
                // itself.
                w.Write(data.Length + 16);
                w.Write((short)12);
                w.Write((byte)2);
                w.Write(kind);
                w.Write((short)0);
                w.Write((byte)0);
                w.Write(data.Length);
                w.Write(data);
                return this;
            }

            public Mail Block(short kind, string text)
            {
                return Block(kind, Encoding.UTF8.GetBytes(text));
            }

            public Mail Packed(string text)
            {
                MemoryStream packed = new MemoryStream();
                // Disposing the stream flushes the deflate output, and ToArray still works on the
                // closed MemoryStream.
                using (DeflateStream deflate = new DeflateStream(packed, CompressionMode.Compress))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    deflate.Write(bytes, 0, bytes.Length);
                }
                return Block(0x0100, packed.ToArray());
            }

            public Mail Attachment(string name)
            {
                return Block(1, Concat(new byte[4], BitConverter.GetBytes(100), new byte[6], Encoding.UTF8.GetBytes(name)));
            }

            public Mail Embedded(string name, string id, byte[] data)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(name);
                // The name length is a single byte, so names over 255 UTF-8 bytes wrap.
                Block(0x0119, Concat(new byte[] { 0, 1, 0, (byte)bytes.Length }, bytes));
                // Spaces pad the tag on the left to 46 characters; a longer tag is kept whole.
                string tag = string.Format("<DATA ID=\"{0}\" DATASIZE=\"{1}\">", id, data.Length).PadLeft(46);
                return Block(0x0111, Concat(Encoding.ASCII.GetBytes(tag), data));
            }

            public byte[] Build()
            {
                MemoryStream ms = new MemoryStream();
                BinaryWriter w = new BinaryWriter(ms);
                w.Write(AOLH);
                w.Write(12 + (int)fields.Length);
                w.Write(fields.ToArray());
                // One such marker ends the fields, and another ends the blocks.
                w.Write(AOLF);
                w.Write(blocks.ToArray());
                w.Write(AOLF);
                return ms.ToArray();
            }

            private static byte[] Concat(params byte[][] parts)
            {
                MemoryStream ms = new MemoryStream();
                foreach (byte[] part in parts)
                    ms.Write(part, 0, part.Length);
                return ms.ToArray();
            }
        }
    }
}
