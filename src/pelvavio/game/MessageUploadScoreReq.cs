/*
 * A serializable request that sends a newscore together with a mac string, under an id that
 * defaults to the UploadScore client value. Tags 1 to 3 fix the protobuf layout, so changing a tag
 * number or type stops the receiver from decoding it.
 */
using ProtoBuf;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using UnityEngine;

namespace pelvavio.game
{
	[Serializable]
	[XmlType(TypeName = "MessageUploadScoreReq")]
	[ProtoContract(Name = "MessageUploadScoreReq")]
	public class MessageUploadScoreReq : IExtensible
	{
		private IExtension extensionObject;

		[SerializeField]
		private kAccount _id = kAccount.kMessageAccount_UploadScore_C;

		/// <summary>
		/// Starts as an empty string, so a newly built message has a non-null mac until a caller
		/// assigns one.
		/// </summary>
		[SerializeField]
		private string _mac = string.Empty;

		[SerializeField]
		private int _newscore;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}

		[ProtoMember(1, DataFormat = DataFormat.TwosComplement, IsRequired = false, Name = "id")]
		[XmlElement("id", Order = 1)]
		[DefaultValue(kAccount.kMessageAccount_UploadScore_C)]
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

		/// <summary>
		/// A newscore of 0 matches DefaultValue and is not written, so the receiver sees no field
		/// and uses 0.
		/// </summary>
		[DefaultValue(0)]
		[ProtoMember(3, DataFormat = DataFormat.TwosComplement, IsRequired = false, Name = "newscore")]
		[XmlElement("newscore", Order = 3)]
		public int newscore
		{
			get
			{
				return this._newscore;
			}
			set
			{
				this._newscore = value;
			}
		}
	}
}
