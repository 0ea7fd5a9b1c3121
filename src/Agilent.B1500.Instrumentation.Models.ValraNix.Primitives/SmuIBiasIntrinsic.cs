using System;

using Agilent.B1500.InterOpModels;
using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {

    /// <summary>
    /// IBias が使用する I-src に関するセットアップ情報をカプセル化するクラス。
    /// </summary>
    [Serializable]
    public abstract class SmuIBiasIntrinsic : SetupIntrinsic, ISmuIBiasIntrinsic {

        // フィールド
        private Smu smu;

        /// <summary>
        /// 設定を検査します。
        /// </summary>
        /// <returns>自分自身</returns>
        public abstract SmuIBiasIntrinsic Inspect();

        /// <summary>
        /// 現在の設定値をもとに、リードバイアスを行う派生クラスのインスタンスを作成して返します。
        /// </summary>
        /// <returns>リードバイアスを行うインスタンス</returns>
        public abstract SmuIBiasIntrinsic CreateLeadBias();

        /// <summary>
        /// 現在の設定をコマンド配列に変換します。
        /// </summary>
        /// <returns>コマンド配列</returns>
        public abstract ICommand[] ToCommands();

        /// <summary>
        /// レンジング情報を取得します。
        /// </summary>
        /// <returns>レンジング情報</returns>
        protected abstract SmuIsRanging GetRanging();

        /// <summary>
        /// レンジング情報を設定します。
        /// </summary>
        /// <param name="value">設定するレンジング情報</param>
        protected abstract void SetRanging(SmuIsRanging value);

        /// <summary>
        /// SMUがレンジングできるレンジ集合の情報を返します。
        /// </summary>
        /// <returns>SMUがレンジングできるレンジ集合を返します。</returns>
        protected abstract SmuIsRangingSet GetRangings();

        /// <summary>
        /// I-srcの値を求めます。
        /// </summary>
        /// <returns>I-srcの値</returns>
        protected abstract IQualifiedDouble GetSource();

        /// <summary>
        /// I-srcの値を設定します。
        /// </summary>
        /// <param name="value">設定するI-srcの値</param>
        protected abstract void SetSource(IQualifiedDouble value);

        /// <summary>
        /// SMUのコンプライアンスの値を求めます。
        /// </summary>
        /// <returns>SMUのコンプライアンスの値</returns>
        protected abstract IQualifiedDouble GetCompliance();

        /// <summary>
        /// SMUのコンプライアンスの値を設定します。
        /// </summary>
        /// <param name="value">設定するSMUのコンプライアンスの値</param>
        protected abstract void SetCompliance(IQualifiedDouble value);

        /// <summary>
        /// SmuIBiasIntrinsic クラスの新しいインスタンスを、指定されたSMUで初期化します。
        /// </summary>
        /// <param name="smu">測定対象SMU</param>
        protected SmuIBiasIntrinsic (Smu smu) {
            Throw.ForNull(smu);
            this.smu = smu;
        }

        /// <summary>
        /// SmuIBiasIntrinsic クラスの新しいインスタンスを指定したデータで初期化します。
        /// </summary>
        /// <param name="x">初期化データ <see cref="SmuIBiasIntrinsic"/></param>
        protected SmuIBiasIntrinsic (SmuIBiasIntrinsic x) : base(x) {
            smu = x.smu;
        }

        /// <summary>
        /// 対象である <see cref="Smu"/> を取得または設定します。
        /// </summary>
        /// <returns>対象である <see cref="Smu"/></returns>
        /// <remarks>
        /// Set には、<see cref="Smu.Traits"/> が現在の設定をもとに
        /// <see cref="SmuIsRanging"/> を決定出来る状態まで
        /// <see cref="Smu.Traits"/> を更新した状態を渡してください。
        /// </remarks>
        /// <exception cref="ArgumentNullException">smu が null の場合にスローされます。</exception>
        public Smu Smu {
            get {
                return smu;
            }
            set {
                smu = Verify.NotNull(value);
            }
        }

        /// <summary>
        /// I-srcのレンジを取得または設定します。
        /// </summary>
        /// <value>I-srcのレンジ</value>
        public SmuIsRanging Ranging {
            get {
                return GetRanging();
            }
            set {
                SetRanging(value);
            }
        }

        /// <summary>
        /// SMUがレンジングできるレンジ集合の情報を返します。
        /// </summary>
        /// <returns>SMUがレンジングできるレンジ集合を返します。</returns>
        public SmuIsRangingSet Rangings {
            get {
                return GetRangings();
            }
        }

        /// <summary>
        /// I-srcの値を取得または設定します。
        /// </summary>
        /// <returns>I-srcの値を取得または設定します。</returns>
        public IQualifiedDouble Source {
            get {
                return GetSource();
            }
            set {
                SetSource(value);
            }
        }

        /// <summary>
        /// SMUのコンプライアンスの値を取得または設定します。
        /// </summary>
        /// <returns>SMUのコンプライアンスの値</returns>
        public IQualifiedDouble Compliance {
            get {
                return GetCompliance();
            }
            set {
                SetCompliance(value);
            }
        }

        /// <summary>
        /// I-src対象のSMUが、出力値として指定された許容値が妥当かどうかを検証し、妥当であるなら値を返します。
        /// </summary>
        /// <param name="value">I-src対象のSMUに指定された出力値</param>
        /// <returns>I-src対象のSMUに指定された出力値</returns>
        /// <exception cref="SmuISrcOutOfRangeException">I-src対象のSMUに、出力値として指定された許容値が確度を超えた場合にスローされます。</exception>
        protected double VerifySource (double value) {
            double maxIs = smu.Traits.GetMaxIsFor(0D);

            // 最大ISを超えているならエラー。
            if (Math.Abs(value) > maxIs) {
                throw new SmuISrcOutOfRangeException(smu.Traits.Qualifier.Name, maxIs);
            }

            return value;
        }

        /// <summary>
        /// I-src対象のSMUが、コンプライアンス値として指定された許容値が妥当かどうかを検証し、妥当であるなら値を返します。
        /// </summary>
        /// <param name="value">I-src対象のSMUに指定されたコンプライアンス値</param>
        /// <returns>I-src対象のSMUに指定された、コンプライアンス値</returns>
        /// <exception cref="SmuVCmpOutOfRangeException">I-src対象のSMUに、コンプライアンス値として指定された許容値が確度を超えた場合にスローされます。</exception>
        protected double VerifyCompliance (double value) {
            double maxVs = smu.Traits.GetMaxVsFor(0D);

            // 最大VSを超えているならエラー。
            if (Math.Abs(value) > maxVs) {
                throw new SmuVCmpOutOfRangeException(smu.Traits.Qualifier.Name, maxVs);
            }

            return value;
        }

        /// <summary>
        /// I-src対象のSMUに、電力の許容値が妥当かどうかを検証します。
        /// </summary>
        /// <param name="source">I-src対象のSMUに指定されたI-src値</param>
        /// <param name="compliance">I-src対象のSMUに指定されたコンプライアンス値</param>
        /// <exception cref="SmuVCmpOutOfPowerRangeException">I-src対象のSMUに指定されたI-src値のうち最大値を超えるコンプライアンス値が指定された場合にスローされます。</exception>
        protected void AssertPowerInRange (double source, double compliance) {
            double maxVs = smu.Traits.GetMaxVsFor(source);

            // I-src対象のSMUの電力の許容値を超えるVsが指定されているならエラー。
            if (Math.Abs(compliance) > maxVs) {
                throw new SmuVCmpOutOfPowerRangeException(smu.Traits.Qualifier.Name, maxVs);
            }
        }
    }
}
