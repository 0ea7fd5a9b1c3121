namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

	/// <summary>Null Device の port アクセスのオーバーライド実装です。</summary>
	public class NullSelectorPort : SelectorPort {

		/// <summary>Null Device の port アクセスのオーバーライド実装です。</summary>
		public NullSelectorPort() : base(SelectorChannel.Null) { }

		/// <summary>通常時の Port の接続設定に切り替えます。</summary>
		/// <param name="cuio">入出力</param>
		public override void Idle(IControlUnitIO cuio) {}

		/// <summary>測定時の Port の接続設定に切り替えます。</summary>
		/// <param name="cuio">入出力</param>
		public override void Activate(IControlUnitIO cuio) {}

		/// <summary>待機時の Port の接続設定に切り替えます。</summary>
		/// <param name="cuio">入出力</param>
		public override void Inactivate(IControlUnitIO cuio) {}

		/// <summary>eSMU などの UNIT の Port を安全な状態にします。</summary>
		/// <param name="cuio">入出力</param>
		public override void Damp(IControlUnitIO cuio) {}

		/// <summary>キャリブレーション中の Port の接続設定に切り替えます。</summary>
		/// <param name="cuio">入出力</param>
		public override void Stabilize(IControlUnitIO cuio) {}
	} // class NullSelectorPort
} // NS
