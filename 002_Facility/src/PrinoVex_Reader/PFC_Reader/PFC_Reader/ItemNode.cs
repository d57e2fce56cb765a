/*
 * Declares a value-type node record with integer link fields, status fields and folder naming,
 * plus ItemType, an enum of numeric item codes from 0 to 281.
 */
using System.Runtime.CompilerServices;
using TORTEZA.SysMessagingItems;

namespace PrinoVex.Recovery.PfcFileReader
{
	internal struct ItemNode
	{
		internal short MailItemType;

		internal short ItemType;

		internal short FolderStatus;

		internal int Icon_Id;

		internal int MagicPattern;

		internal int MailStatus;

		internal int Data;

		/// <summary>
		/// Links to other nodes are ints, not references, so nodes are found by number and copying
		/// an ItemNode copies only these numbers.
		/// </summary>
		internal int Next;

		internal int Previous;

		internal int Parent;

		internal int Child;

		internal string FolderName;

		internal string FolderPath;

		internal FolderID ParentFolderId;
	}

	/// <summary>
	/// Several names share a value (1, 3 and 5 each have two), so a switch cannot list both and
	/// ToString on such a value may give either name.
	/// </summary>
	internal enum ItemType
	{
		unknown = 1,
		Number_Of_Subrecords = 2,
		Holds_Same_MagicPattern_As_Envelop = 3,
		Date_Time = 5,
		From = 6,
		Subject_1 = 11,
		To = 7,
		CC = 8,
		Bcc = 9,
		Subject = 10,
		Mail_From_Outside_Or_Inside_Aol = 15,
		replyTo = 16,
		Recipient_Of_This_Mail = 17,
		Mail_From_Outside_Or_Inside_Aol_2 = 18,
		Count_Of_To_Recipient = 19,
		Count_Of_CC_Recipient = 20,
		Embedded_Picture = 22,
		Date_Time_Of_Mail = 24,
		ASCII_Text = 0,
		Attachment_Name_Length = 1,
		Header_Of_Posting = 3,
		Original_From_To = 4,
		Header_Of_Mail = 5,
		Packed_Contents = 256,
		Body_Content = 259,
		Data_For_Version_Before_7 = 257,
		End_Of_Data_Version_Before_7 = 260,
		Hyperlink = 270,
		Aol_Html_Tags = 272,
		Picture = 273,
		Files_For_Attachment = 275,
		Aol_Html = 276,
		Files_Name_Of_Embeeded_Binary_Data = 281
	}
}
