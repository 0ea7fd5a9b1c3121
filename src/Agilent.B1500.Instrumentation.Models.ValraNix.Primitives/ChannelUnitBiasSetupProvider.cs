using System;
using Oopl = Agilent.B1500.ObjectModels;
using Spps = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Spitt = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Glps = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// チャンネルユニットにセットアップを供給するハンドラを定義します。
	/// </summary>
	/// <seealso cref="SmuIvBiasSetupProvider"/>
	/// <seealso cref="SpguBiasSetupProvider"/>
	public abstract class ChannelUnitBiasSetupProvider
	{

		#region Instance methods

		/// <summary>
		/// 指定したリソース名刺を、保持する供給ハンドラが発行可能か判定します。
		/// </summary>
		/// <param name="dscr">
		/// 判定するリソース名刺を指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="dscr"/> が <c>null</c> 参照の場合。
		/// </exception>
		public abstract bool Test(Glps.ResourceDescriptor dscr);

		/// <summary>
		/// 指定したリソース名刺に適合するセットアップを供給します。
		/// </summary>
		/// <param name="context">
		/// オブジェクトを初期化するに見合うコンテキストを指定します。
		/// </param>
		/// <param name="dscr">
		/// オブジェクトを初期化するに見合うリソース名刺を指定します。
		/// </param>
		/// <returns>
		/// 指定したリソース名刺に適合するセットアップ、もしくは <c>null</c> を返します。
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="context"/> と <paramref name="dscr"/> のどちらかが
		/// もしくは両方が<c>null</c> 参照の場合。
		/// </exception>
		public abstract ChannelUnitBiasSetup Create(
			ISetupContext context, Glps.IResourceDescriptor dscr);

		#endregion
	}

	/// <summary>
	/// 供給ハンドラを集めたセットを定義し、チャンネルユニットにセットアップを供給します。
	/// </summary>
	/// <remarks>
	/// <see cref="BiasSetupSequence.Add(Glps.IResourceDescriptor)"/>
	/// はこのセットを使ってセットアップを作成します。
	/// </remarks>
	public class ChannelUnitBiasSetupProviderSet
	{

		#region Instance methods

		/// <summary>
		/// 指定した名刺とセットアップ構成情報に適合するセットアップを作成します。
		/// </summary>
		/// <param name="context">
		/// オブジェクトを初期化するに見合うコンテキストを指定します。
		/// </param>
		/// <param name="dscr">
		/// オブジェクトを初期化するに見合うリソース名刺を指定します。
		/// </param>
		/// <returns>
		/// 最初に <c>null</c> 以外を返した供給ハンドラのセットアップ、
		/// または <c>null</c> を返します。
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="context"/>と<paramref name="dscr"/>、
		/// どちらかもしくは両方が<c>null</c>の場合。
		/// </exception>
		public ChannelUnitBiasSetup Create(
			ISetupContext context, Glps.IResourceDescriptor dscr)
		{
			ChannelUnitBiasSetupProvider[] providers = GetProviders();
			foreach (ChannelUnitBiasSetupProvider provider in providers)
			{
				ChannelUnitBiasSetup setup = provider.Create(context, dscr);
				if (setup != null) { return setup; }
			}
			return null;
		}

		/// <summary>
		/// 供給ハンドラの配列を返します。
		/// </summary>
		/// <returns>
		/// <see cref="ChannelUnitBiasSetupProviderSet"/>が保持する供給ハンドラの配列を
		/// 返します。
		/// </returns>
		protected virtual ChannelUnitBiasSetupProvider[] GetProviders()
		{
			return setupProviders;
		}

		/// <summary>
		/// 既定の供給ハンドラ。
		/// </summary>
		private static readonly ChannelUnitBiasSetupProvider[] setupProviders =
			new ChannelUnitBiasSetupProvider[] {
				new SmuIvBiasSetupProvider(),
				new SpguBiasSetupProvider()
			};

		#endregion
	}
}
