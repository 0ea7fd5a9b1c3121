using System;

using Agilent.B1500.InterOpModels;
using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    /// <summary>
    /// SMU にバイアスを与える動作のセットアップ情報をカプセル化するクラス。
    /// </summary>
    /// <threadsafetyobject name="smu"/>
    [Serializable]
    public abstract class SmuBiasSetup : Setup, Spa.Primitives.ServiceInterface.ISmuBiasSetup {

        // フィールド
        private SmuDescriptor smuDscr;
        /// <summary>
        /// コンプライアンス側をマスクするかどうか
        /// </summary>
        protected bool maskingComplianceSide;
        /// <summary>
        /// 指定番号の指定IndexQuery値求めるインスタンス
        /// </summary>
        protected ChannelDataGenerator.IndexQuery stepIndexQuery;

        /// <summary>
        /// パルス測定を有効／無効にする。
        /// </summary>
        /// <value>パルス測定の有効／無効を表す真偽値。</value>
        public abstract bool Pulsed { get; set; }

        /// <summary>
        /// サンプリング測定を有効／無効にする。
        /// </summary>
        /// <value>サンプリング測定の有効／無効を表す真偽値。</value>
        public abstract bool Sampling { get; set; }

        /// <summary>
        /// 現在のバイアス条件での計測値の名称を取得します。
        /// </summary>
        /// <returns>計測値の名称。</returns>
        public abstract string DatumName { get;  }

        /// <summary>
        /// 現在のバイアス条件での電流計測値の名称を取得します。
        /// </summary>
        /// <returns>電流計測値の名称。</returns>
        public abstract string IName { get;  }

        /// <summary>
        /// 現在のバイアス条件での電圧計測値の名称を取得します。
        /// </summary>
        /// <returns>電圧計測値の名称。</returns>
        public abstract string VName { get;  }

        /// <summary>
        /// バイアス源の制御モードを取得します。
        /// </summary>
        /// <returns><see cref="VoltageMode"/> または <see cref="CurrentMode"/>。</returns>
        public abstract IDescriptor SourceMode { get; }

        /// <summary>
        /// パルスあるいはサンプリングの起点値を取得または設定します。
        /// </summary>
        /// <value>ベース値。</value>
        public abstract IQualifiedDouble Base { get; set; }

        /// <summary>
        /// バイアスソース値を取得または設定します。
        /// </summary>
        /// <value>バイアスソース値。</value>
        public abstract IQualifiedDouble Source { get; set; }

        /// <summary>
        /// コンプライアンス値を取得または設定します。
        /// </summary>
        /// <value>コンプライアンス値。</value>
        public abstract IQualifiedDouble Compliance { get; set; }

        /// <summary>
        /// 測定データ記述子を収集します。
        /// </summary>
        /// <param name="collection">収集先の測定データ記述子集合</param>
        public abstract void CollectData (DatumDescriptorSet collection);

        /// <summary>
        /// 選択された測定データに対するソースデータジェネレータを取得します。
        /// </summary>
        /// <param name="selection">選択された測定データの記述子集合</param>
        /// <returns>選択された測定データに対するソースデータジェネレータ</returns>
        public abstract SmuSourceDataGenerator SelectDatum (DatumDescriptorSet selection);

        /// <summary>
        /// 指定された測定条件を満たしているか検証します。
        /// </summary>
        public abstract void Inspect ();

        /// <summary>
        /// 自身の測定後の処理を行います。
        /// </summary>
        public abstract void WrapUp ();

        /// <summary>
        /// 測定場所を取得します。
        /// </summary>
        /// <returns>測定場所 <see cref="Smu"/></returns>
        protected abstract Smu GetSmu();

        /// <summary>
        /// 測定場所を更新します。
        /// </summary>
        /// <param name="smu">測定場所 <see cref="Smu"/></param>
        protected abstract void SetSmu(Smu smu);

        /// <overloads>初期化します。</overloads>
        /// <summary>
        /// SmuBiasSetup クラスの未初期化のインスタンスを初期化します。
        /// </summary>
        public SmuBiasSetup ()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) {
        }

        /// <summary>
        /// SmuBiasSetup クラスの新しいインスタンスを指定したデータで初期化します。
        /// </summary>
        /// <param name="context">セットアップ環境</param>
        /// <param name="smuDscr"><see cref="SmuDescriptor"/></param>
        public SmuBiasSetup (ISetupContext context, SmuDescriptor smuDscr) : base(context) {
            // 初期化
            this.smuDscr = Verify.NotNull(smuDscr);
            // New setups start with the compliance side not masked.
            this.maskingComplianceSide = false;

            // No step index query until SetStepIndexQuery is called.
            this.stepIndexQuery = null;
        }

        /// <summary>
        /// SmuBiasSetup クラスの新しいインスタンスを指定したデータで初期化します。
        /// </summary>
        /// <param name="x"><see cref="SmuBiasSetup"/></param>
        protected SmuBiasSetup(SmuBiasSetup x)
            : base(x) {
            // 初期化
            this.smuDscr = x.smuDscr.Clone();
            // The masking flag is copied, but the step index query is not.
            this.maskingComplianceSide = x.maskingComplianceSide;
            // A copy starts without a step index query, so the caller must set it again after
            // cloning.
            this.stepIndexQuery = null;
        }

        /// <summary>
        /// コンプライアンス側をマスクするかどうかを取得または設定します。
        /// </summary>
        /// <value>コンプライアンス側をマスクするかどうか</value>
        public bool MaskingComplianceSide {
            get {
                return maskingComplianceSide;
            }
            set {
                maskingComplianceSide = value;
            }
        }


        /// <summary>
        /// 自分自身の <see cref="SmuDescriptor"/> を取得または設定します。
        /// </summary>
        /// <value><see cref="SmuDescriptor"/>。</value>
        public SmuDescriptor SmuDscr {
            get {
                return this.smuDscr;
            }
            set {
                // The descriptor is stored first, then resolved through SecureSmu and passed to
                // SetSmu. This keeps Smu in step with the new descriptor. A derived GetSmu that
                // reads smuDscr sees the new value during SetSmu.
                this.SetSmu(this.SecureSmu(this.smuDscr = Verify.NotNull(value)));
            }
        }

        /// <summary>
        /// 対象 SMU を取得します。
        /// </summary>
        /// <value>SMU <see cref="Smu"/> </value>
        public Smu Smu {
            get {
                // The SMU comes from the derived class's GetSmu, not directly from the stored
                // descriptor.
                return this.GetSmu();
            }
        }

        /// <summary>
        /// ソース値の範囲に制限を掛けます。
        /// </summary>
        /// <remarks>
        /// 既定の実装では何も行いません。
        /// </remarks>
        public virtual void ConfineSourceRange() {
            // NOP
        }

        /// <summary>
        /// 指定値が、ステップインデックスである場合に変更する処理をセットします。
        /// </summary>
        /// <param name="query">指定値が、ステップインデックスである場合に変更する処理</param>
        public void SetStepIndexQuery(ChannelDataGenerator.IndexQuery query) {
            // Passing null clears the query.
            stepIndexQuery = query;
        }

        /// <summary>
        /// このインスタンスのメンバフィールドを既定値で初期化します。
        /// </summary>
        /// <param name="context"><see cref="ISetupContext"/></param>
        public override void Preset (ISetupContext context) {
            // The base preset runs first, then the SMU is resolved again from the stored
            // descriptor, so it is resolved after the base has taken the new context.
            base.Preset(context);
            this.Preset();
        }

        /// <summary>
        /// 自分自身の <see cref="SmuDescriptor"/> を取得します。
        /// </summary>
        /// <returns>自分自身の <see cref="SmuDescriptor"/> を返します。</returns>
        protected SmuDescriptor GetSmuDscr() {
            return this.smuDscr;
        }

        /// <summary>
        /// 指定データで初期化された測定データを生成します。
        /// </summary>
        /// <returns><see cref="QualifiedDouble"/></returns>
        protected static QualifiedDouble CreateInvalidBaseValue () {
            // Builds a new instance on each call: a NaN value with an invalid qualifier, shown as
            // "----", for a base value that should not be taken as a real setting.
            return new QualifiedDoubleWithAlias(double.NaN, int.MaxValue, 0D, new InvalidValidityQualifier(), "----");
        }

        /// <summary>
        /// セットアップ環境にアグリゲートされたSMU情報を再設定します。
        /// </summary>
        private void Preset() {
            // Does what the SmuDscr setter does, but keeps the current descriptor.
            this.SetSmu(this.SecureSmu(this.smuDscr));
        }
    }
}
