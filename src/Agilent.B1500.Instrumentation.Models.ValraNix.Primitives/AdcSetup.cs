using System;
using Spps = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class AdcSetup : Setup, Spps.IAdcSetup
	{

		#region Instance initializer

		/// <summary>
		/// <see cref="NullSetupContext"/> を用いて初期化します。
		/// </summary>
		public AdcSetup() : this(new NullSetupContext()) { }

		/// <summary>
		/// <see cref="Context"/> 以外のプロパティをインスタンスがまだ持たない場合のセットアップを構築します。
		/// </summary>
		/// <param name="context">
		/// このセットアップの編集対象になるコンテキストです。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="context"/>が <c>null</c> 参照です。
		/// </exception>
		public AdcSetup(ISetupContext context) : base(context)
		{
			hrAdc = new HrAdcSetup(context);
			hsAdc = new HsAdcSetupStub(context);
		}

		/// <summary>
		/// このセットアップの、全プロパティの設定を指定して初期化します。
		/// </summary>
		/// <param name="context">
		/// このセットアップの編集対象になるコンテキストです。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="context"/>が <c>null</c> 参照です。
		/// </exception>
		protected AdcSetup(ISetupContext context, HrAdcSetup hrAdc, HsAdcSetupStub hsAdc)
			: base(context)
		{
			this.hrAdc = (HrAdcSetup)Verify.NotNull(hrAdc);
			this.hsAdc = (HsAdcSetupStub)Verify.NotNull(hsAdc);
		}

		protected AdcSetup(AdcSetup x) : base(x)
		{
			hrAdc = (HrAdcSetup)x.hrAdc.Clone();
			hsAdc = (HsAdcSetupStub)x.hsAdc.Clone();
		}

		#endregion

		#region Instance properties

		Spps.IHsAdcSetup Spps.IAdcSetup.HsAdc { get { return hsAdc; } }

		/// <summary>
		/// 保持する <see cref="HsAdcSetupStub"/> セットアップクラスを返します。
		/// </summary>
		public HsAdcSetupStub HsAdc { get { return hsAdc; } }

		Spps.IHrAdcSetup Spps.IAdcSetup.HrAdc { get { return hrAdc; } }

		/// <summary>
		/// 保持する <see cref="HrAdcSetup"/> セットアップクラスを返します。
		/// </summary>
		public HrAdcSetup HrAdc { get { return hrAdc; } }

		#endregion

		#region Instance methods

		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			Preset();
		}

		public override void SetUp()
		{
			Preset();
			hrAdc.SetUp();
		}

		public override object Clone() { return new AdcSetup(this); }

		#endregion

		//--------------------
		// private methods.

		/// <summary>
		/// 保持する <see cref="HrAdc"/> を <see cref="Context"/> でプリセットします。
		/// <c>SetUp</c>メソッドは呼び出しません。
		/// </summary>
		private void Preset()
		{
			hrAdc.Preset(Context);
		}

		//--------------------
		// private fields.

		private HrAdcSetup hrAdc;
		private HsAdcSetupStub hsAdc;
	}

}
