/*
 * Provides a setup context for runs without a device. It holds its own copy of the unit
 * configuration, a NullControlUnitIO for command I/O, a matrix context built from a default
 * MatrixConfiguration, and a capture collection that starts empty. Clone goes through the
 * protected copy constructor, which copies the configuration and the capture list but shares the
 * I/O and matrix objects. As a result, simulated I/O state set through one clone is seen by every
 * clone of it.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.Instrumentation.Models.DalroVik.Primitives;
	using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

	/// <summary>Null Device との疎通にコンテキストのオブジェクトです。</summary>
	public class NullSetupContext : ISetupContext {
		/// <summary>装置のハードウェア構成に関する情報です。</summary>
		private UnitConfiguration configuration;

		/// <summary>内部リソースへのアクセスです。</summary>
		private NullControlUnitIO cuio;

		/// <summary>内部リソースへのアクセスです。</summary>
		private MatrixSetupContext matrix;

		/// <summary>測定結果のキャプチャコレクションです。</summary>
		private ChannelUnitPortCollection retention;

		/// <summary>SelectorPortSetupSequence の設定内容をレジスタから検出していて、適用済みであるかどうかを示します。</summary>
		private bool selectorSetting;

		/// <summary>既定の構成でコンテキストを初期化します。</summary>
		public NullSetupContext() : this(new UnitConfiguration()) { }

		/// <summary>構成に基づいて疎通を初期化します。一致しないシステム構成へのアクセスは保証されません。</summary>
		/// <param name="config">装置のハードウェア構成</param>
		public NullSetupContext(UnitConfiguration config) {
			// Stores a Clone of config rather than the caller's object, so later changes made
			// through the caller's reference are not seen here.
			this.configuration	= (UnitConfiguration) Verify.NotNull(config).Clone();
			this.cuio			= new NullControlUnitIO();
			this.matrix = new MatrixSetupContext(new MatrixConfiguration());
			this.retention = new ChannelUnitPortCollection();
			// Starts false, so no selector settings count as applied until the property is set.
			this.selectorSetting = false;
		}

		/// <summary>clone 操作による生成を初期化します。</summary>
		/// <param name="x">初期値の提供者</param>
		protected NullSetupContext(NullSetupContext x) {
			this.configuration	= (UnitConfiguration) x.configuration.Clone(); // 秘匿上必要な複製
			this.cuio			= x.cuio; // singleton 同等
			this.matrix = x.matrix;
			// The new collection is filled from an array of the source's elements, so later
			// additions or removals in one context's collection do not show up in the other's.
			this.retention = new ChannelUnitPortCollection(x.retention.ToArray());
			this.selectorSetting = x.selectorSetting;
		}

		/// <summary>装置に内在するハードウェア構成です。</summary>
		public UnitConfiguration Configuration {
			get { return this.configuration; }
		}

		/// <summary>装置とのアクセスを司るオブジェクトです。</summary>
		/// <value>オブジェクトへの参照</value>
		public IControlUnitIO Cuio {
			get { return this.cuio; }
		}

		/// <summary>装置とのアクセスを司るオブジェクトです。</summary>
		/// <value>オブジェクトへの参照</value>
		Agilent.B1500.Instrumentation.Models.Spa.Primitives.IControlUnitIO Agilent.B1500.Instrumentation.Models.Spa.Primitives.ISetupContext.Cuio {
			// This explicit implementation for the Spa interface returns the same
			// NullControlUnitIO as Cuio.
			get { return this.cuio; }
		}

		/// <summary>測定中一時的に格納されているキャプチャコレクションです。</summary>
		public ChannelUnitPortCollection Retention {
			get { return this.retention; }
		}

		/// <summary>接続用の入出力です。</summary>
		/// <value>接続する IO</value>
		public IMatrixSetupContext Matrix {
			get { return this.matrix; }
		}

		/// <summary>SelectorPortSetupSequence の設定内容をレジスタから検出していて、適用済みであるかどうかを示すプロパティです。</summary>
		public bool SelectorSetting {
			get { return this.selectorSetting; }
			set { this.selectorSetting = value; }
		}

		/// <summary>指定されたコンテキストの ResourceDescriptorSet を取得します。</summary>
		/// <returns>構成に含まれるリソース記述子のセット</returns>
		public ResourceDescriptorSet GetResourceDescriptors() {
			// Delegates to the configuration's map, so the result comes from this context's own
			// configuration copy, not from the object passed to the constructor.
			return this.configuration.Map.GetResourceDescriptors();
		}

		/// <summary>ビルドに関わる操作を準備します。</summary>
		public void BuildProc() { }

		/// <summary>コンテキストを複製します。</summary>
		/// <returns>生成されたクローンオブジェクト</returns>
		public object Clone() {
			return new NullSetupContext(this);
		}
	} // class NullSetupContext
} // NS
