namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

	/// <summary>DefaultSetupSequence の実装で IPortSetupSequence を補完し IChannelUnitPortSetup に準拠した設定方式の実装です。</summary>
	public class PortSetupSequence : SetupSequence, IPortSetupSequence {
		/// <summary>IndexOf(IResourceDescriptor) メソッドに使う比較方法の実装です。</summary>
		public class ResourceEquality : IPredicate {
			/// <summary>比較する IResourceDescriptor オブジェクトへの参照です。</summary>
			private readonly IResourceDescriptor key;
			/// <summary>比較するキーを指定して初期化を行います。</summary>
			/// <param name="key">等値であると仮定して比較する IResourceDescriptor オブジェクト</param>
			public ResourceEquality(IResourceDescriptor key) {
				this.key = key;
			}

			/// <summary>指定された引数と検索比較キーが一致するかどうかを検査します。</summary>
			/// <param name="x">オブジェクト コンストラクタに渡されたキーを等値であると仮定して比較され検査される対象</param>
			/// <returns>一致する場合は true。それ以外の場合は false</returns>
			public bool Test(Setup x) {
				ChannelUnitPortSetup setup = x as ChannelUnitPortSetup;
				return setup != null && setup.ResDscr.Equals(this.key);
			}
		}

		/// <summary>Setup インスタンスの生成メソッドの提供者です。</summary>
		private ChannelUnitPortSetupProviderSet providers;

		/// <summary>派生系の初期化設定に基づく初期化を行います。</summary>
		public PortSetupSequence() : this(new ChannelUnitPortSetupProviderSet()) {}

		/// <summary>派生系の初期化設定に基づき、指定された設定内容で初期化を行います。</summary>
		/// <param name="setups">エレメント型で初期化する初期値を示す Setup 配列、または Setup コレクション</param>
		public PortSetupSequence(ChannelUnitPortSetup[] setups)	: this(setups, new ChannelUnitPortSetupProviderSet()) { }

		/// <summary>Setup インスタンスの提供者を指定し初期化を行います。</summary>
		/// <param name="providers">Setup インスタンス生成メソッドの提供者</param>
		protected PortSetupSequence(ChannelUnitPortSetupProviderSet providers) {
			Throw.ForNull(providers);
			this.providers = providers;
		}

		/// <summary>Setup インスタンスの提供者を指定し初期化を行います。</summary>
		/// <param name="setups">エレメント型で初期化する初期値を示す PortConfig 配列、または PortConfig コレクション</param>
		/// <param name="providers">Setup インスタンス生成メソッドの提供者</param>
		protected PortSetupSequence(ChannelUnitPortSetup[] setups, ChannelUnitPortSetupProviderSet providers)
			: base(setups) {
			Throw.ForNull(providers);
			this.providers = providers;
		}

		/// <summary>インスタンス構築系での生成を初期化します。</summary>
		/// <param name="x">初期値の提供者</param>
		protected PortSetupSequence(PortSetupSequence x) : base(x) {
			this.providers = x.providers; // singleton 同等
		}

		/// <summary>指定されたインデックスにあるエレメントを取得します。</summary>
		/// <param name="index">取得するエレメントのインデックス</param>
		/// <returns>指定されたインデックスにあるエレメント</returns>
		IChannelUnitPortSetup IPortSetupSequence.this[int index] {
			get { return this[index]; }
		}

		/// <summary>エレメントの順序を指定して取得します。</summary>
		/// <param name="index">取得するシーケンス要素のインデックス (0 以上 Count 未満)</param>
		/// <returns>インデックスにある要素</returns>
		public new ChannelUnitPortSetup this[int index] { // 新しいメンバを隠しているという警告の回避
			get { return (ChannelUnitPortSetup) base[index]; }
		}
 
		/// <summary>シーケンス オブジェクトの浅いコピーを作成します。</summary>
		/// <returns>コピーされたシーケンスオブジェクト</returns>
		public override object Clone() {
			return new PortSetupSequence(this);
		}

		/// <summary>一致する最初の Setup のインデックスを検索します。</summary>
		/// <param name="setup">IndexOf(Setup setup) と同値</param>
		/// <returns>Setup が必要な数だけ満たされていたら０以上のインデックス番号を、それ以外を -1</returns>
		public int IndexOf(IChannelUnitPortSetup setup) {
			return base.IndexOf(setup as Setup);
		}

		/// <summary>等値性比較で指定された IResourceDescriptor に一致する、最初に出現する位置の 0 から始まるインデックスを返します。</summary>
		/// <param name="resDscr">リソース記述子</param>
		/// <returns>設定値の IResourceDescriptor が resDscr と等値であった場合、最初に出現するインデックス番号。それ以外の場合は -1。</returns>
		public int IndexOf(IResourceDescriptor resDscr) {
			return base.IndexOf(new ResourceEquality(resDscr));
		}

		/// <summary>指定されたインデックスの位置に要素を挿入します。</summary>
		/// <param name="index">挿入する位置(0 以上 Count 以下)</param>
		/// <param name="resDscr">インデックスに挿入する要素を表す IResourceDescriptor</param>
		/// <returns>リソース記述子に基づいて生成されたセットアップ オブジェクト</returns>
		public ChannelUnitPortSetup Insert(int index, IResourceDescriptor resDscr) {
			Throw.ForNull(resDscr);
			ChannelUnitPortSetup setup = this.providers.Create(this.Context, resDscr);
			if(setup != null) base.Insert(index, setup);
			return setup;
		}

		/// <summary>要素をシーケンスの末尾に追加し、生成したセットアップオブジェクトを返します。</summary>
		/// <param name="resDscr">追加する要素を表すリソース記述子</param>
		/// <returns>リソース記述子に基づいて生成されたセットアップ オブジェクト</returns>
		public ChannelUnitPortSetup Add(IResourceDescriptor resDscr) {
			Throw.ForNull(resDscr);
			ChannelUnitPortSetup setup = this.providers.Create(this.Context, resDscr);
			if(setup != null) base.Add(setup);
			return setup;
		}

		/// <summary>引数からコレクションオブジェクトを生成してシーケンスの末尾に追加します。</summary>
		/// <param name="resDscrs">追加するコレクションオブジェクト。要素の順序は追加後のシーケンスの順序に保存されます</param>
		public void AddRange(IResourceDescriptorSet resDscrs) {
			Throw.ForNull(resDscrs);
			ChannelUnitPortSetup[] setups = new ChannelUnitPortSetup[resDscrs.Count]; // 一旦生成してから追加
			for(int i=0; i<setups.Length; i++) {
				setups[i] = this.providers.Create(this.Context, resDscrs[i]);
				if(setups[i] == null) return;
			}
			base.AddRange(setups);
		}

		/// <summary>要素をシーケンス内で移動します。</summary>
		/// <param name="setup">移動するエレメント。シーケンスに存在しない場合、処理されません</param>
		/// <param name="step">移動数。負数のとき前に、0 で処理を終了。</param>
		/// <returns>移動されたあとのインデックス番号。</returns>
		public int Move(IChannelUnitPortSetup setup, int step) {
			return base.Move(setup as Setup, step);
		}

		/// <summary>インスタンスを消去します。</summary>
		/// <param name="setup">消去するインスタンスへの参照</param>
		public void Remove(IChannelUnitPortSetup setup) {
			base.Remove(setup as Setup);
		}

		/// <summary>要素を配列に変換する方法を上書きし、設定値の Setup 配列を返します。</summary>
		/// <returns>内部要素が配列として出力されたオブジェクト</returns>
		public new ChannelUnitPortSetup[] ToArray() {
			return (ChannelUnitPortSetup[]) base.ToArray(typeof(ChannelUnitPortSetup));
		}

		/// <summary>検出方法を指定して要素を抽出します。</summary>
		/// <param name="predicate">検出方法を提供するオブジェクトへの参照</param>
		/// <returns>述語の条件で検出された要素を格納するコレクションオブジェクト</returns>
		public PortSetupSequence Extract(IPredicate predicate) {
			Throw.ForNull(predicate);

			PortSetupSequence coll = new PortSetupSequence();
			for(int i=0; i<this.Count; i++) {
				if(predicate.Test(this[i])) coll.Add(this[i]);
			}

			return coll;
		}
	}
}
