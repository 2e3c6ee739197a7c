/*
 * A serializable request message that carries a mac string. Its id defaults to the
 * GetMacAccountInfo client value, and protobuf-net and the XML serializer both use the fields
 * behind its public properties.
 */
using ProtoBuf;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using UnityEngine;

namespace pelvavio.game
{
	[Serializable]
	[XmlType(TypeName = "MessageGetMacAccountInfoReq")]
	[ProtoContract(Name = "MessageGetMacAccountInfoReq")]
	public class MessageGetMacAccountInfoReq : IExtensible
	{
		/// <summary>
		/// Holds fields that protobuf-net reads but has no mapping for, so they survive a read
		/// followed by a write. GetExtensionObject creates it lazily.
		/// </summary>
		private IExtension extensionObject;

		[SerializeField]
		private kAccount _id = kAccount.kMessageAccount_GetMacAccountInfo_C;

		[SerializeField]
		private string _mac = string.Empty;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}

		/// <summary>
		/// The DefaultValue matches the field initializer, so protobuf-net leaves id out of the
		/// output while it holds that value.
		/// </summary>
		[ProtoMember(1, DataFormat = DataFormat.TwosComplement, IsRequired = false, Name = "id")]
		[XmlElement("id", Order = 1)]
		[DefaultValue(kAccount.kMessageAccount_GetMacAccountInfo_C)]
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
		/// An empty mac equals its DefaultValue and is not written. Tag 2 must stay the same for
		/// the other side to decode the message.
		/// </summary>
		[XmlElement("mac", Order = 2)]
		[DefaultValue("")]
		[ProtoMember(2, DataFormat = DataFormat.Default, IsRequired = false, Name = "mac")]
		public string mac
		{
			get
			{
				return this._mac;
			}
			set
			{
				this._mac = value;
			}
		}
	}
}
