/*
 * A serializable notification that returns percent and rank under an id that defaults to the
 * UploadScoreNoti server value. It has the same shape as the request types: private backing
 * fields, plain properties, ProtoMember tags 1 to 3 and a matching XML element order.
 */
using ProtoBuf;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using UnityEngine;

namespace pelvavio.game
{
	[Serializable]
	[XmlType(TypeName = "MessageUploadScoreNoti")]
	[ProtoContract(Name = "MessageUploadScoreNoti")]
	public class MessageUploadScoreNoti : IExtensible
	{
		private IExtension extensionObject;

		[SerializeField]
		private kAccount _id = kAccount.kMessageAccount_UploadScoreNoti_S;

		[SerializeField]
		private int _percent;

		[SerializeField]
		private int _rank;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}

		/// <summary>
		/// id is optional and has a DefaultValue, so a message that omits it still decodes with id
		/// set to the UploadScoreNoti value.
		/// </summary>
		[DefaultValue(kAccount.kMessageAccount_UploadScoreNoti_S)]
		[ProtoMember(1, DataFormat = DataFormat.TwosComplement, IsRequired = false, Name = "id")]
		[XmlElement("id", Order = 1)]
		public kAccount id
		{
			get
			{
				return this._id;
			}
			set
			{
				this._id = value;
			}
		}

		/// <summary>
		/// No range is enforced, so whatever int the sender wrote is stored as it is.
		/// </summary>
		[XmlElement("percent", Order = 2)]
		[ProtoMember(2, DataFormat = DataFormat.TwosComplement, IsRequired = false, Name = "percent")]
		[DefaultValue(0)]
		public int percent
		{
			get
			{
				return this._percent;
			}
			set
			{
				this._percent = value;
			}
		}

		/// <summary>
		/// On the wire, a rank of 0 looks the same as a rank that was never set, because both are
		/// omitted.
		/// </summary>
		[ProtoMember(3, DataFormat = DataFormat.TwosComplement, IsRequired = false, Name = "rank")]
		[DefaultValue(0)]
		[XmlElement("rank", Order = 3)]
		public int rank
		{
			get
			{
				return this._rank;
			}
			set
			{
				this._rank = value;
			}
		}
	}
}
