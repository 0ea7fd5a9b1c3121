using System;
using Oopl = Agilent.B1500.ObjectModels;
using Spitt = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using ValraNixitt = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Gitt = Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// セレクタの動作またはそれにまつわる指示を提供します。
	/// </summary>
	public abstract class SelectorPort
	{
		/// <summary>
		/// 事前に割り当てられたチャンネル。
		/// </summary>
		Spitt.SelectorChannel channel;

		/// <summary>
		/// 単純な待機状態になるようにコマンドを送信します。
		/// </summary>
		/// <param name="cuio">
		/// 送信先のコントロールユニットを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="cuio"/> が <c>null</c> 参照です。
		/// </exception>
		/// <seealso cref="Activate(IControlUnitIO)"/>
		/// <seealso cref="Inactivate(IControlUnitIO)"/>
		/// <seealso cref="Damp(IControlUnitIO)"/>
		/// <seealso cref="Stabilize(IControlUnitIO)"/>
		public abstract void Idle(IControlUnitIO cuio);

		/// <summary>
		/// 電圧印加もしくはトレースが可能なトリガを受け付ける状態になるよう
		/// にコマンドを送信します。
		/// </summary>
		/// <param name="cuio">
		/// 送信先のコントロールユニットを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="cuio"/> が <c>null</c> 参照です。
		/// </exception>
		/// <seealso cref="Idle(IControlUnitIO)"/>
		/// <seealso cref="Inactivate(IControlUnitIO)"/>
		/// <seealso cref="Damp(IControlUnitIO)"/>
		/// <seealso cref="Stabilize(IControlUnitIO)"/>
		public abstract void Activate(IControlUnitIO cuio);

		/// <summary>
		/// 電圧印加もしくはトレースが可能なトリガを受け付けない状態に
		/// なるようにコマンドを送信します。
		/// </summary>
		/// <param name="cuio">
		/// 送信先のコントロールユニットを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="cuio"/> が <c>null</c> 参照です。
		/// </exception>
		/// <seealso cref="Idle(IControlUnitIO)"/>
		/// <seealso cref="Activate(IControlUnitIO)"/>
		/// <seealso cref="Damp(IControlUnitIO)"/>
		/// <seealso cref="Stabilize(IControlUnitIO)"/>
		public abstract void Inactivate(IControlUnitIO cuio);
		public abstract void Damp(IControlUnitIO cuio);
		public abstract void Stabilize(IControlUnitIO cuio);

		#region Constructor

		/// <summary>
		/// チャンネル指標を割り当てて初期化します。
		/// </summary>
		/// <param name="channel">
		/// 割り当てるチャンネル指標を指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="channel"/> が <c>null</c> の場合。
		/// </exception>
		public SelectorPort(Spitt.SelectorChannel channel)
		{
			Throw.ForNull(channel);
			this.channel = channel;
		}

		#endregion

		#region Properties

		/// <summary>
		/// 制御するセレクタの位置を取得します。
		/// </summary>
		protected Spitt.SelectorChannel Channel { get { return channel; } }

		#endregion

		/// <summary>
		/// 既定では何もしません。
		/// </summary>
		/// <param name="cuio"></param>
		public virtual void Resume(IControlUnitIO cuio) { }

		/// <summary>
		/// 単純な切断状態にするための指示を返します。
		/// </summary>
		/// <seealso cref="DisconnectAux(SelectorChannel)"/>
		public static ValraNixitt.ICommand Disconnect(Spitt.SelectorChannel channel)
		{ return new ValraNixitt.Ssp(channel, Spitt.SelectorStatus.Disconnected); }

		/// <summary>
		/// 付加測定位置条件で切断するための指示を返します。
		/// </summary>
		/// <seealso cref="Disconnect(SelectorChannel)"/>
		public static ValraNixitt.ICommand DisconnectAux(Spitt.SelectorChannel channel)
		{ return new ValraNixitt.Ssp(channel, Spitt.SelectorStatus.AuxDisconnected); }

		/// <summary>
		/// SMU に接続するための指示を返します。
		/// </summary>
		public static ValraNixitt.ICommand ConnectSmu(Spitt.SelectorChannel channel)
		{ return new ValraNixitt.Ssp(channel, Spitt.SelectorStatus.SmuConnected); }

		/// <summary>
		/// 付加測定位置に接続するための指示を返します。
		/// </summary>
		public static ValraNixitt.ICommand ConnectAux(Spitt.SelectorChannel channel)
		{ return new ValraNixitt.Ssp(channel, Spitt.SelectorStatus.AuxConnected); }
	}

	/// <summary>
	/// 補助測定位置を介して、静止状態において電圧、電流の出力が不安定な
	/// ハードウェアを使用するためのセレクタポートを提供します。
	/// </summary>
	public class AuxBasedSelectorPort : SelectorPort
	{

		#region Instance initializer

		/// <summary>
		/// セレクタポートを初期化します。
		/// </summary>
		/// <param name="channel">
		/// 制御するチャンネルを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="channel"/> が <c>null</c> の場合。
		/// </exception>
		/// <seealso cref="Channel"/>
		public AuxBasedSelectorPort(Spitt.SelectorChannel channel) : base(channel) { }

		#endregion

		#region Instance methods

		/// <summary>
		/// 単純な待機状態になるようにコマンドを送信します。
		/// </summary>
		/// <param name="cuio">
		/// 送信先のコントロールユニットを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="cuio"/> が <c>null</c> 参照です。
		/// </exception>
		/// <seealso cref="Activate(IControlUnitIO)"/>
		/// <seealso cref="Inactivate(IControlUnitIO)"/>
		public override void Idle(IControlUnitIO cuio) { cuio.Write(ConnectAux(Channel)); }

		/// <summary>
		/// 電圧印加もしくはトレースが可能なトリガを受け付ける状態になるよう
		/// にコマンドを送信します。
		/// </summary>
		/// <param name="cuio">
		/// 送信先のコントロールユニットを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="cuio"/> が <c>null</c> 参照です。
		/// </exception>
		/// <seealso cref="Idle(IControlUnitIO)"/>
		/// <seealso cref="Inactivate(IControlUnitIO)"/>
		public override void Activate(IControlUnitIO cuio)
		{ cuio.Enqueue(ConnectSmu(Channel)); }

		/// <summary>
		/// 電圧印加もしくはトレースが可能なトリガを受け付けない状態に
		/// なるようにコマンドを送信します。
		/// </summary>
		/// <param name="cuio">
		/// 送信先のコントロールユニットを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="cuio"/> が <c>null</c> 参照です。
		/// </exception>
		/// <seealso cref="Idle(IControlUnitIO)"/>
		/// <seealso cref="Activate(IControlUnitIO)"/>
		public override void Inactivate(IControlUnitIO cuio)
		{ cuio.Enqueue(ConnectAux(Channel)); }

		/// <summary>
		/// 何もしません。
		/// </summary>
		public override void Damp(IControlUnitIO cuio) { }

		/// <summary>
		/// デバイスに ConnectAux命令を送信。
		/// </summary>
		public override void Stabilize(IControlUnitIO cuio)
		{ cuio.Write(ConnectAux(Channel)); }
		#endregion
	}
}
