using System;
using InterOp = Agilent.B1500.InterOpModels;
using Oopl = Agilent.B1500.ObjectModels;
using Gpps = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Gitt = Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Spps = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Spitt = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Spits = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using ValraNixpps = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using ValraNixitt = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// チャンネルユニットを表現します。
	/// </summary>
	public abstract class ChannelUnit : InterOp.AutoMarshalByRefObject,
		Spps.IChannelUnit
	{

		#region Constructor

		/// <summary>
		/// 既定の初期化を行います。
		/// チャンネルは <c>Null</c>、リビジョンは空文字列になります。
		/// </summary>
		protected ChannelUnit()
		{
			channel = ValraNixitt.Channel.Null;
			revision = String.Empty;
		}

		/// <summary>
		/// 指定した値で初期化を行います。
		/// </summary>
		/// <param name="channel">
		/// スロット情報とチャンネル番号の組を指定します。 <c>null</c> を指定できません。
		/// </param>
		/// <param name="revision">
		/// ファームウェアのリビジョンを指定します。 ユニットが利用できない場合は
		/// <c>null</c> をこの引数に与えてください。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="channel"/>が <c>null</c> 参照の場合。
		/// </exception>
		protected ChannelUnit(ValraNixitt.Channel channel, string revision)
		{
			this.channel = Verify.NotNull(channel);
			this.revision = revision;
		}

		#endregion

		#region Instance properties

		/// <summary>
		/// リビジョンが設定されている（ユニットが利用可能）かを取得します。
		/// </summary>
		public bool Available { get { return revision != null; } }

		/// <summary>
		/// チャンネルのスロットを取得します。
		/// </summary>
		Spits.ISlot Spps.IChannelUnit.Slot { get { return channel.Slot; } }

		/// <summary>
		/// チャンネルのスロットを取得します。
		/// </summary>
		public ValraNixitt.ModuleSlot Slot { get { return channel.Slot; } }

		/// <summary>
		/// チャンネルを取得します。
		/// </summary>
		Spits.IChannel Spps.IChannelUnit.Channel { get { return channel; } }

		/// <summary>
		/// チャンネルを取得します。
		/// </summary>
		public ValraNixitt.Channel Channel { get { return channel; } }

		/// <summary>
		/// モデル名を取得します。
		/// </summary>
		public string Model { get { return GetModel(); } }

		/// <summary>
		/// ファームウェアのリビジョンを取得します。
		/// 設定されていない場合は空文字列を返します。
		/// </summary>
		public string Revision { get { return revision != null ? revision : String.Empty; } }

		#endregion

		/// <summary>
		/// 派生クラスにおいて、モデル名を返します。
		/// </summary>
		protected abstract string GetModel();

		private ValraNixitt.Channel channel;
		private string revision;
	}
}
