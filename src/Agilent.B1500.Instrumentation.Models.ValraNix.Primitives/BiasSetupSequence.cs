using System;
using Oopl = Agilent.B1500.ObjectModels;
using Spps = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Glps = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// チャンネルに送出するバイアスのセットアップシーケンスを提供します。
	/// </summary>
	/// <remarks>
	/// このクラスは <see cref="ChannelUnitBiasSetup"/> クラスへの順序付けられた参照を
	/// 保持します。
	/// </remarks>
	public class BiasSetupSequence : SetupSequence, Spps.IBiasSetupSequence
	{

		#region Instance Initializer	

		/// <summary>
		/// 空のシーケンスを既定の供給ハンドラで初期化します。
		/// </summary>
		public BiasSetupSequence()
			: this(new ChannelUnitBiasSetupProviderSet())
		{ }

		/// <summary>
		/// 指定したセットアップの配列と既定の供給ハンドラで初期化します。
		/// </summary>
		/// <param name="setups">
		/// <see cref="ChannelUnitBiasSetup"/> の配列を指定します。
		/// </param>
		/// <seealso cref="Add(Glps.IResourceDescriptor)"/>
		/// <seealso cref="AddRange(Glps.IResourceDescriptorSet)"/>
		public BiasSetupSequence(ChannelUnitBiasSetup[] setups)
			: this(setups, new ChannelUnitBiasSetupProviderSet())
		{ }

		protected BiasSetupSequence(ChannelUnitBiasSetupProviderSet providers)
		{
			Throw.ForNull(providers);
			this.providers = providers;
		}

		protected BiasSetupSequence(ChannelUnitBiasSetup[] setups,
			ChannelUnitBiasSetupProviderSet providers) : base(setups)
		{
			Throw.ForNull(providers);
			this.providers = providers;
		}

		/// <summary>
		/// 複製にのみ使用します。
		/// </summary>
		/// <param name="x"></param>
		protected BiasSetupSequence(BiasSetupSequence x) : base(x) { providers = x.providers; }

		#endregion

		#region Instance properties

		Spps.IChannelUnitBiasSetup Spps.IBiasSetupSequence.this[int index]
		{
			get { return this[index]; }
		}

		/// <summary>
		/// C#添え字演算子のオーバーロード
		/// </summary>
		public new ChannelUnitBiasSetup this[int index]
		{
			get { return (ChannelUnitBiasSetup)base[index]; }
		}

		#endregion

		#region Instance methods

		public override object Clone() { return new BiasSetupSequence(this); }

		#region Collection methods

		/// <seealso cref="Add(Glps.IResourceDescriptor)"/>
		/// <seealso cref="AddRange(Glps.IResourceDescriptorSet)"/>
		public int IndexOf(Spps.IChannelUnitBiasSetup setup)
		{ return IndexOf(setup as Setup); }

		/// <seealso cref="Add(Glps.IResourceDescriptor)"/>
		/// <seealso cref="AddRange(Glps.IResourceDescriptorSet)"/>
		public int IndexOf(Glps.IResourceDescriptor resDscr)
		{ return IndexOf(new ResourceEquality(resDscr)); }

		public ChannelUnitBiasSetup Insert(int index, Glps.IResourceDescriptor resDscr)
		{
			Throw.ForNull(resDscr);
			ChannelUnitBiasSetup setup = providers.Create(Context, resDscr);
			if (setup != null) { Insert(index, setup); }
			return setup;
		}

		/// <summary>
		/// 指定したリソース名刺に対応する <see cref="ChannelUnitBiasSetup"/> を
		/// 供給ハンドラで作成し、リストの末尾に追加します。
		/// </summary>
		/// <param name="resDscr"></param>
		/// <returns>
		/// 追加したセットアップ、または作成できなかった場合は <c>null</c> を返します。
		/// </returns>
		/// <seealso cref="IndexOf(Setup)"/>
		/// <seealso cref="IndexOf(Glps.IResourceDescriptor)"/>
		public ChannelUnitBiasSetup Add(Glps.IResourceDescriptor resDscr)
		{
			Throw.ForNull(resDscr);
			ChannelUnitBiasSetup setup = providers.Create(Context, resDscr);
			if (setup != null) { Add(setup); }
			return setup;
		}

		/// <summary>
		/// 指定したリソース名刺のコレクションに含まれる各名刺に対応する
		/// セットアップを作成し、順に追加します。
		/// いずれかのセットアップが作成できなかった場合は何も追加しません。
		/// </summary>
		/// <param name="resDscrs">
		/// 	<see cref="Glps.IResourceDescriptor"/>で表現したデバイスの名刺のコレクションを指定します。
		/// </param>
		/// <seealso cref="Add(Glps.IResourceDescriptor)"/>
		public void AddRange(Glps.IResourceDescriptorSet resDscrs)
		{
			Throw.ForNull(resDscrs);
			ChannelUnitBiasSetup[] setups = new ChannelUnitBiasSetup[resDscrs.Count];
			for (int cnt = 0; cnt < setups.Length; cnt++)
			{
				setups[cnt] = providers.Create(Context, resDscrs[cnt]);
				if (setups[cnt] == null) { return; }
			}
			AddRange(setups);
		}

		#endregion

		/// <summary>
		/// 指定した <see cref="Spps.IChannelUnitBiasSetup"/> を指定した分だけ移動します。
		/// </summary>
		/// <param name="setup"></param>
		/// <param name="step"></param>
		/// <returns>
		/// 移動後のインデックスを返します。
		/// </returns>
		public int Move(Spps.IChannelUnitBiasSetup setup, int step)
		{ return base.Move(setup as Setup, step); }

		/// <summary>
		/// 指定した <see cref="Spps.IChannelUnitBiasSetup"/>とは参照
		/// が同じ要素をコレクションから取り除きます。
		/// </summary>
		/// <param name="setup">
		/// 取り除く元になるセットアップを指定します。
		/// <seealso cref="Add(Glps.IResourceDescriptor)"/>
		/// <seealso cref="AddRange(Glps.IResourceDescriptorSet)"/>
		/// </param>
		public void Remove(Spps.IChannelUnitBiasSetup setup)
		{ base.Remove(setup as Setup); }

		/// <summary>
		/// 保持するセットアップの配列を返します。
		/// 配列はコレクションとは独立しています。
		/// </summary>
		/// <seealso cref="ChannelUnitBiasSetup"/>
		public ChannelUnitBiasSetup[] ToArray()
		{ return (ChannelUnitBiasSetup[])ToArray(typeof(ChannelUnitBiasSetup)); }

		#endregion

		public class ResourceEquality : SetupSequence.IPredicate
		{
			public ResourceEquality(Glps.IResourceDescriptor key) { this.key = key; }
			private readonly Glps.IResourceDescriptor key;
			public bool Test(Setup x)
			{
				ChannelUnitBiasSetup setup = x as ChannelUnitBiasSetup;
				return setup != null && setup.ResDscr.Equals(key);
			}
		}

		//------------------
		// private fields.

		private ChannelUnitBiasSetupProviderSet providers;
	}
}
