using System;

namespace Connector.Common.Settings.UploadSettings
{
	/// <summary>
	/// Field kinds a filename mask can carry; Trash marks parts whose value is discarded.
	/// </summary>
	public enum NotStructByNameMask
	{
		ReceiverId, InnKpp, Number, Date, TypeCode, Comment,
		RequestSign, NetSum, TotalSum, VatSum, Relation,
		ParentDocumentId, BarcodeType, BarcodeValue,
		ContractNumber, ContractDate,
		ContentMimeType, AttributeKey,
		Trash,
		// Fields of the mask check that the upload does not read.
		Receiver, CopyNumber, TemplateId, WorkCode, CurrentDate, HandlingKind,
		SenderDepartment, RecipientDepartment, Extension, SingleFilePath, Service,
		// Other names of the fields above.
		EdoId = ReceiverId, Inn = InnKpp, Sender = InnKpp,
		DocNumber = Number, DocDate = Date, DocType = TypeCode,
		NeedSignRec = RequestSign, Sum = TotalSum,
		BarType = BarcodeType, BarValue = BarcodeValue, ContractNum = ContractNumber,
		MimeType = ContentMimeType, Attribute = AttributeKey, Attributes = AttributeKey,
		Ignore = Trash, Custom = Trash
	}
}
