using System;
using Oopl = Agilent.B1500.ObjectModels;
using Glps = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Gitt = Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Bsi = Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Spp = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Spps = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Spitt = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using ValraNixpps = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using ValraNixitt = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// SetUpのテンプレート。
	/// </summary>
	public abstract class Setup : Oopl.VolatileObject, Spp.ISetup
	{

		//------------------- 
		// public methods.

		#region Public constants

		/// <summary>
		/// OPCコマンドのデフォルトのタイムアウト。ミリ秒単位。
		/// 10秒。
		/// </summary>
		/// <seealso cref="WaitForCompletion()"/>
		public const int DefaultOpcQueryTimeout = 10000;

		/// <summary>
		/// エラー読みだし処理のデフォルトのタイムアウト。ミリ秒単位。
		/// 10秒。
		/// </summary>
		/// <seealso cref="ThrowOnError()"/>
		/// <seealso cref="ThrowOnError(ISetupContext)"/>
		public const int DefaultErrorQueryTimeout = DefaultOpcQueryTimeout;

		#endregion

		#region Setup methods

		/// <summary>
		/// セットアップを行います。
		/// </summary>
		/// <seealso cref="Preset(ISetupContext)"/>
		public abstract void SetUp();

		#endregion

		#region Global context and context reservation methods

		/// <summary>
		/// グローバルコンテキスト。
		/// 初期値は <c>new NullSetupContext()</c> です。
		/// </summary>
		private static ISetupContext globalContext = new NullSetupContext();

		/// <summary>
		/// グローバルコンテキストを取得します。取得したら<see cref="Preset(ISetupContext)"/>なり
		/// してください。
		/// </summary>
		/// <seealso cref="PresetGlobal(ISetupContext)"/>
		public static ISetupContext GlobalContext { get { return Setup.globalContext; } }

		/// <summary>
		/// 引数の値で <see cref="GlobalContext"/> の値をプリセットします。
		/// </summary>
		/// <param name="context"></param>
		/// <returns> 新しい <see cref="GlobalContext"/></returns>
		/// <seealso cref="GlobalContext"/>
		public static ISetupContext PresetGlobal(ISetupContext context)
		{ return Setup.globalContext = Verify.NotNull(context); }

		#endregion

		#region Translator determining methods

		/// <summary>
		/// 指定したモデルに対応するパラメータ翻訳セットを取得します。
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public static Spp.IParameterTranslatorSet GetTranslatorSetFrom(string model)
		{
			return translatorSetQuery(model);
		}

		/// <summary>
		/// 翻訳セットを取得するデリゲートを設定します。
		/// <c>null</c> を指定した場合はデフォルトに戻します。
		/// </summary>
		/// <param name="query"></param>
		public static void SetTranslatorSetQuery(TranslatorSetQuery query)
		{
			translatorSetQuery = query == null
				? new TranslatorSetQuery(TranslatorSetQueryFallback)
				: query;
		}

		/// <summary>
		/// モデル名から翻訳セットを取得するデリゲート。
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public delegate Spp.IParameterTranslatorSet TranslatorSetQuery(string model);

		/// <summary>
		/// デフォルト訳。
		/// </summary>
		private static TranslatorSetQuery translatorSetQuery =
			new TranslatorSetQuery(TranslatorSetQueryFallback);

		#endregion

		#region Instance initializer

		/// <summary>
		/// <see cref="GlobalContext"/> を用いて初期化します。
		/// </summary>
		protected Setup() : this(globalContext) { }

		/// <summary>
		/// 指定したコンテキストでセットアップを構築します。
		/// </summary>
		/// <param name="context">
		/// このセットアップの編集対象になるコンテキストです。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="context"/>が <c>null</c> 参照です。
		/// </exception>
		/// <seealso cref="Preset(ISetupContext)"/>
		protected Setup(ISetupContext context) { this.context = Verify.NotNull(context); }

		/// <summary>
		/// 複製にしか使わない。
		/// </summary>
		/// <param name="x"></param>
		protected Setup(Setup x) { context = x.context; }

		#endregion

		#region Instance properties

		/// <summary>
		/// 操作すべきコンテキストを保持します。
		/// </summary>
		protected ISetupContext Context { get { return context; } }

		/// <summary>
		/// 操作すべきコンテキストの中にあるリソースを保持します。
		/// </summary>
		protected Glps.IResourceDescriptorSet ResDscrsInCtxt
		{
			get { return context.Configuration.Map.ResourceDescriptors; }
		}

		/// <summary>
		/// 操作すべきコンテキストの中にある <see cref="Smu"/> の名刺を保持します。
		/// </summary>
		protected Spps.ISmuDescriptorSet SmuDscrsInCtxt
		{
			get { return context.Configuration.Map.SmuDescriptors; }
		}

		/// <summary>
		/// 操作すべきコンテキストの中にある <see cref="Spgu"/> の名刺を保持します。
		/// </summary>
		protected ValraNixpps.ISpguDescriptorSet SpguDscrsInCtxt
		{
			get { return context.Configuration.Map.SpguDescriptors; }
		}

		#endregion

		#region Instance methods

		public virtual void Preset(ISetupContext context)
		{ this.context = Verify.NotNull(context); }

		/// <summary>
		/// デバイスの処理が完了するまで反応を返しません。OPCコマンドを使って反応を待ちます。
		/// </summary>
		/// <seealso cref="IControlUnitIO.QueryAsString(IQuery)"/>
		/// <seealso cref="OpcQ"/>
		/// <seealso cref="OpcQR"/>
		public virtual void WaitForCompletion() { WaitForCompletion(DefaultOpcQueryTimeout); }

		/// <summary>
		/// デバイスの処理が完了するまで反応を返しません。OPCコマンドを使って反応を待ちます。
		/// </summary>
		/// <seealso cref="IControlUnitIO.QueryAsString(IQuery)"/>
		/// <seealso cref="OpcQ"/>
		/// <seealso cref="OpcQR"/>
		public void WaitForCompletion(int timeout)
		{
			context.Cuio.ClearBuffer();
			ValraNixitt.OpcQR
				.Parse(context.Cuio.QueryAsString(new ValraNixitt.OpcQ(), timeout));
		}

		/// <summary>
		/// システムのエラーを調べます。エラーを見つけたらエラーのタイプに対応した例外を投げます。
		/// </summary>
		public virtual void ThrowOnError() { ThrowOnError(DefaultErrorQueryTimeout); }

		/// <summary>
		/// システムのエラーを調べます。エラーを見つけたらエラーのタイプに対応した例外を投げます。
		/// </summary>
		public void ThrowOnError(int timeout)
		{
			context.Cuio.ClearBuffer();
			ThrowOnErrorNoClearBuffer(timeout);
		}

		/// <summary>
		/// システムのエラーを調べます。エラーを見つけたらエラーのタイプに対応した例外を投げます。
		/// <see cref="IControlUnitIO.ClearBuffer"/> はコールしません。
		/// </summary>
		public void ThrowOnErrorNoClearBuffer() { ThrowOnErrorNoClearBuffer(DefaultErrorQueryTimeout); }

		/// <summary>
		/// システムのエラーを調べます。エラーを見つけたらエラーのタイプに対応した例外を投げます。
		/// <see cref="IControlUnitIO.ClearBuffer"/> はコールしません。
		/// </summary>
		public void ThrowOnErrorNoClearBuffer(int timeout)
		{
			ValraNixitt.SystErrQR reply = ValraNixitt.SystErrQR.Parse(
				context.Cuio.QueryCsvAsStringArray(new ValraNixitt.SystErrQ(), timeout));
			if (reply.Code == 0) { return; }
			try { ThrowSetupException(reply.Code, reply.Message, context); }
			finally { context.Cuio.ClearError(); }
		}

		/// <summary>
		/// このセットアップのコンテキストでシステムのエラーを調べます。
		/// エラーを見つけたらエラーのタイプに対応した例外を投げます。
		/// </summary>
		public void ThrowOnErrorNoClear() { ThrowOnError(context); }

		/// <summary>
		/// システムのエラーを調べます。エラーを見つけたらエラーのタイプに対応した例外を投げます。
		/// </summary>
		/// <param name="context">
		/// システムの設定が保持されたコンテキストを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="context"/> が <c>null</c> の場合。
		/// </exception>
		public static void ThrowOnError(ISetupContext context) { ThrowOnError(context, null); }

		/// <summary>
		/// システムのエラーを調べます。エラーを見つけたらエラーのタイプに対応した例外を投げます。
		/// </summary>
		/// <param name="context">
		/// システムの設定が保持されたコンテキストを指定します。
		/// </param>
		/// <param name="mask">
		/// 調べないエラーコードを指定します。
		/// <seealso cref="Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SystErrQ"/>
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="context"/> が <c>null</c> の場合。
		/// </exception>
		/// <seealso cref="Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SystErrQ"/>
		public static void ThrowOnError(ISetupContext context, params ValraNixitt.ErrorCode[] mask)
		{ ThrowOnError(context, DefaultErrorQueryTimeout, mask); }

		/// <summary>
		/// システムのエラーを調べます。エラーを見つけたらエラーのタイプに対応した例外を投げます。
		/// </summary>
		/// <param name="context">
		/// システムの設定が保持されたコンテキストを指定します。
		/// </param>
		/// <param name="mask">
		/// 調べないエラーコードを指定します。
		/// <seealso cref="Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SystErrQ"/>
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="context"/> が <c>null</c> の場合。
		/// </exception>
		/// <seealso cref="Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SystErrQ"/>
		public static void ThrowOnError(ISetupContext context,
			int timeout, ValraNixitt.ErrorCode[] mask)
		{
			Throw.ForNull(context);
			context.Cuio.ClearBuffer();
			ValraNixitt.SystErrQR reply = ValraNixitt.SystErrQR.Parse(
				context.Cuio.QueryCsvAsStringArray(new ValraNixitt.SystErrQ(), timeout));
			if (reply.Code == 0) { return; }
			if (mask != null)
				foreach (ValraNixitt.ErrorCode code in mask)
					if (code != null && code.Number == reply.Code)
						return;
			ThrowSetupException(reply.Code, reply.Message, context);
		}

		/// <summary>
		/// コンテキストが保持する index 番目のリソースの名刺を返します。
		/// </summary>
		/// <param name="index">
		/// コンテキストが保持するリソースの index を指定します。
		/// </param>
		protected Glps.ResourceDescriptor GetResDscrInCtxt(int index)
		{
			return context.Configuration.Map.GetResourceDescriptor(index);
		}

		/// <summary>
		/// コンテキストが保持する index 番目の <see cref="Smu"/> の名刺を返します。
		/// </summary>
		/// <param name="index">
		/// コンテキストが保持する <see cref="Smu"/> の index を指定します。
		/// </param>
		protected ValraNixpps.SmuDescriptor GetSmuDscrInCtxt(int index)
		{
			return context.Configuration.Map.GetSmuDescriptor(index);
		}

		/// <summary>
		/// コンテキストが保持する index 番目の <see cref="Spgu"/> の名刺を返します。
		/// </summary>
		/// <param name="index">
		/// コンテキストが保持する <see cref="Spgu"/> の index を指定します。
		/// </param>
		protected ValraNixpps.SpguDescriptor GetSpguDscrInCtxt(int index)
		{
			return context.Configuration.Map.GetSpguDescriptor(index);
		}

		/// <summary>
		/// 指定したコンテキストの中でこのリソースの情報に合致する <see cref="ChannelUnit"/>
		/// インスタンスを取得します。
		/// </summary>
		/// <seealso cref="MapInCtxt(Spps.ISmuDescriptor)"/>
		/// <seealso cref="MapInCtxt(ValraNixpps.ISpguDescriptor)"/>
		protected ChannelUnit MapInCtxt(Glps.IResourceDescriptor descriptor)
		{
			return context.Configuration.Map[descriptor];
		}

		/// <summary>
		/// 指定したコンテキストの中でこのリソースの情報に合致する <see cref="Smu"/>
		/// インスタンスを取得します。
		/// </summary>
		/// <seealso cref="MapInCtxt(Glps.IResourceDescriptor)"/>
		/// <seealso cref="MapInCtxt(ValraNixpps.ISpguDescriptor)"/>
		protected Smu MapInCtxt(Spps.ISmuDescriptor descriptor)
		{
			return context.Configuration.Map[descriptor];
		}

		protected Smu SecureSmu(Spps.ISmuDescriptor descriptor)
		{
			try { return MapInCtxt(descriptor); }
			catch (ArgumentOutOfRangeException) { return CreateSmu(descriptor.Qualifier); }
		}

		/// <summary>
		/// 指定した Qualifier に合致する <see cref="Smu"/>
		/// インスタンスを新たに作成します。
		/// </summary>
		public static Smu CreateSmu(Spps.ISmuQualifier qualifier)
		{
			if (qualifier as ValraNixpps.HpSmuQualifier != null)
			{ return new HpSmu(); }
			if (qualifier as ValraNixpps.MpSmuQualifier != null)
			{ return new MpSmu(); }
			if (qualifier as ValraNixpps.HrSmuQualifier != null)
			{ return new HrSmu(); }
			if (qualifier as ValraNixpps.VsuQualifier != null)
			{ return new VsuSmu(); }
			if (qualifier as ValraNixpps.VmuQualifier != null)
			{ return new VmuSmu(); }
			if (qualifier as ValraNixpps.GnduQualifier != null)
			{ return new GnduSmu(); }
			if (qualifier as ValraNixpps.VirtualSmuQualifier != null)
			{ return new VirtualSmu(); }
			throw new ArgumentException();
		}

		/// <summary>
		/// 指定したコンテキストの中でこのリソースの情報に合致する <see cref="Spgu"/>
		/// インスタンスを取得します。
		/// </summary>
		/// <seealso cref="MapInCtxt(Glps.IResourceDescriptor)"/>
		/// <seealso cref="MapInCtxt(Spps.ISmuDescriptor)"/>
		protected Spgu MapInCtxt(ValraNixpps.ISpguDescriptor descriptor)
		{
			return context.Configuration.Map[descriptor];
		}

		/// <summary>
		/// 指定した Qualifier に合致する <see cref="Spgu"/>
		/// インスタンスを新たに作成します。
		/// </summary>
		protected Spgu CreateSpgu(ValraNixpps.ISpguQualifier qualifier)
		{
			if (qualifier as ValraNixpps.HvSpguQualifier != null)
			{ return new HvSpgu(); }
			if (qualifier as ValraNixpps.VirtualSpguQualifier != null)
			{ return new VirtualSpgu(); }
			throw new ArgumentException();
		}

		protected Spgu SecureSpgu(ValraNixpps.ISpguDescriptor descriptor)
		{
			try { return MapInCtxt(descriptor); }
			catch (ArgumentOutOfRangeException) { return CreateSpgu(descriptor.Qualifier); }
		}

		#endregion

		//-------------------
		// private methods.

		/// <summary>
		/// 機器依存の、デフォルトの翻訳テーブルを取得する。
		/// </summary>
		private static Spp.IParameterTranslatorSet TranslatorSetQueryFallback(string model)
		{
			return new DefaultParameterTranslatorSet();
		}

		private static void ThrowSetupException(int code, string message, ISetupContext context)
		{
			if (code < 0) //擬似タイムアウトコードだったら
			{
				try { context.Cuio.ThrowPseudoTimeoutException(); }
				catch (Bsi.TimeoutException e) { throw new Spps.GenericSetupException(code, message, e); }
			}
			switch (code)
			{
				case 0: break;
				case 524:
				case 597:
					//インタロック発生
					context.Cuio.Reset();
					throw new ValraNixpps.InterlockOpenException();
				case 568:
					// 設定パラメータ不整合
					throw new ValraNixpps.SpguPulseParametersInconsistentRangeException(
						new Spps.GenericSetupException(code, message));
				default:
					throw new Spps.GenericSetupException(code, message);
			}
		}

		//-------------------
		// private fields.

		private ISetupContext context;
	}
}
