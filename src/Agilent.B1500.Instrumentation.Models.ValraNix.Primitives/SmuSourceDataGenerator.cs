using System;

using Agilent.B1500.InterOpModels;
using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {

    /// <summary>
    /// SMU-SPGU 出力測定の値を生成するデータジェネレータの基本機能を実現するクラス
    /// </summary>
    /// <threadsafetyobject name="datumDscr, generator"/>
    /// <threadsafety static="true" instance="true"/>
    [Serializable]
    public abstract class SmuSourceDataGenerator : ChannelDataGenerator {

        // フィールド
        /// <summary>
        /// セットアップされたSMUのトレイト情報
        /// </summary>
        protected readonly SmuTraits traits;

        /// <summary>
        /// 指定された測定データ記述子を持つプリミティブの振る舞いを発生させるインスタンスを生成します。
        /// </summary>
        /// <param name="datumDscr"><see cref="Primitives.DataModels.DatumDescriptor"/></param>
        /// <param name="traits"><see cref="SmuTraits"/></param>
        public SmuSourceDataGenerator(DataModels.DatumDescriptor datumDscr, SmuTraits traits)
            : base(datumDscr) {
            this.traits = Verify.NotNull(traits);
        }

        /// <summary>
        /// 測定点数を繰り返し単位とみなして、index を 0 から count - 1 の範囲に循環させた値を求めます。
        /// </summary>
        /// <param name="index">測定点位置(方向や形状は未考慮です）</param>
        /// <param name="count">測定点数</param>
        /// <returns>生成すべき測信号の index 数表現の値</returns>
        protected static int CirculateIndex(int index, int count) {
            return index % count;
        }

        /// <summary>
        /// ステップ数を判定単位とみなして index が判定条件から反転するたびに 0 から の値を求めます。
        /// </summary>
        /// <param name="index">測定点位置(方向や形状は未考慮です）</param>
        /// <param name="count">測定点数</param>
        /// <returns>生成すべき測信号の index 数表現の値</returns>
        protected static int OscillateIndex(int index, int count) {
            int inPass = index % count;
            int inRoundTrip = index % (2 * count);

            if (inPass != inRoundTrip) {
                return count - 1 - inPass; // 反転した順番で再計算
            }

            return inPass;
        }

        /// <summary>
        /// 各ステップのインデックスを変更するメソッド
        /// </summary>
        /// <param name="index">測定点位置</param>
        /// <param name="count">測定点数</param>
        /// <returns>変更後のインデックス</returns>
        protected delegate int IndexingMethod(int index, int count);

        /// <summary>
        /// サンプリング方法のメソッド
        /// </summary>
        protected delegate double SamplingMethod(double start, double stop, int count, int index);
    }
}
