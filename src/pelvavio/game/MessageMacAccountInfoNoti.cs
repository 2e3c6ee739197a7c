/*
 * A serializable notification that carries a charid and a score under an id that defaults to the
 * MacAccountInfoNoti server value. protobuf-net reads and writes it by tags 1 to 3, and the
 * XmlElement orders follow the same numbering.
 */
using ProtoBuf;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using UnityEngine;

namespace pelvavio.game
{
	[Serializable]
	[XmlType(TypeName = "MessageMacAccountInfoNoti")]
	[ProtoContract(Name = "MessageMacAccountInfoNoti")]
	public class MessageMacAccountInfoNoti : IExtensible
	{
		private IExtension extensionObject;

		[SerializeField]
		private kAccount _id = kAccount.kMessageAccount_MacAccountInfoNoti_S;

		[SerializeField]
		private int _charid;

		[SerializeField]
		private int _score;

		/// <summary>
		/// protobuf-net calls this explicit IExtensible member to store or fetch unmapped fields. A
		/// new store is created only when createIfMissing is true.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}

		[XmlElement("id", Order = 1)]
		[DefaultValue(kAccount.kMessageAccount_MacAccountInfoNoti_S)]
		[ProtoMember(1, DataFormat = DataFormat.TwosComplement, IsRequired = false, Name = "id")]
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
		/// A zero charid or score equals its DefaultValue, so it is left out on write and reads
		/// back as zero.
		/// </summary>
		[ProtoMember(2, DataFormat = DataFormat.TwosComplement, IsRequired = false, Name = "charid")]
		[DefaultValue(0)]
		[XmlElement("charid", Order = 2)]
		public int charid
		{
			get
			{
				return this._charid;
			}
			set
			{
				this._charid = value;
			}
		}

		/// <summary>
		/// TwosComplement encodes the value as a plain varint, so a negative score takes ten bytes
		/// on the wire.
		/// </summary>
		[XmlElement("score", Order = 3)]
		[DefaultValue(0)]
		[ProtoMember(3, DataFormat = DataFormat.TwosComplement, IsRequired = false, Name = "score")]
		public int score
		{
			get
			{
				return this._score;
			}
			set
			{
				this._score = value;
			}
		}
	}
}
