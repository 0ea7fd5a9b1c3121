/*
 * Base for SMU current-source generators. It wraps an output current in a QualifiedDouble whose
 * resolution comes from the ranging fixed at construction, and it uses the derived class's
 * NormalState as the qualifier. CreateIsValue first takes the auto-ranging resolution for the
 * value, then replaces it with the resolution of the range that the stored ranging selects. It
 * keeps the auto-ranging figure only if GetIsRange throws ArgumentOutOfRangeException.
 * SmuIBiasDataGenerator calls it once in its constructor to build its constant output value.
 */
using System;

using Agilent.B1500.InterOpModels;
using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {

    /// <summary>
    /// SMU がアグリゲートするプリミティブのセットアップ情報をカプセル化したジェネレータのベースクラス。
    /// </summary>
    [Serializable]
    public abstract class SmuIsDataGenerator : SmuSourceDataGenerator {

        // フィールド
        /// <summary>
        /// セットアップされたSMUのレンジング情報
        /// </summary>
        protected readonly SmuIsRanging ranging;

        /// <summary>
        /// 指定された測定データ記述子を持つプリミティブの振る舞いを発生させるインスタンスを生成します。
        /// </summary>
        /// <param name="datumDscr"><see cref="Primitives.DataModels.DatumDescriptor"/></param>
        /// <param name="traits"><see cref="SmuTraits"/></param>
        /// <param name="ranging"><see cref="SmuIsRanging"/></param>
        public SmuIsDataGenerator(DataModels.DatumDescriptor datumDscr, SmuTraits traits, SmuIsRanging ranging)
            : base(datumDscr, traits) {
            // The ranging is read-only after construction, so every value this generator wraps
            // uses the same ranging.
            this.ranging = Verify.NotNull(ranging);
        }

        /// <summary>
        /// SMUに指定された出力電流値を <see cref="QualifiedDouble"/> によってカプセル化します。
        /// </summary>
        /// <param name="value">SMUに指定された出力電流値</param>
        /// <returns>出力電流値をカプセル化した <see cref="QualifiedDouble"/></returns>
        protected QualifiedDouble CreateIsValue(double value) {
            // 分解能
            double resolution = this.traits.CreateAutoRangingIsValue(value).Resolution;

            // 正常に求められなかったときは、指定された値から算出したもの
            try {
                // The auto-ranging resolution is always computed first, even when it is not used.
                // Only ArgumentOutOfRangeException falls back to it. Any other exception from
                // GetIsRange propagates to the caller.
                resolution = this.traits.GetIsRange(this.ranging, value).Resolution;
            } catch (ArgumentOutOfRangeException) { }

            // カプセル化して返す
            return new QualifiedDouble(value, int.MaxValue, resolution, this.NormalState);
        }
    }
}
