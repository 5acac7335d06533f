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
		Trash
	}
}
