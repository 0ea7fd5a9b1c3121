using System;

using Agilent.B1500.InterOpModels;
using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {

    /// <summary>
    /// SMU-SPGU が出力時のプリミティブの出力を発生させるジェネレータ。
    /// </summary>
    /// <threadsafetyobject name="datumDscr, generator"/>
    /// <threadsafety static="true" instance="true"/>
    [Serializable]
    public class SmuIBiasDataGenerator : SmuIsDataGenerator {

        // フィールド
        private readonly QualifiedDouble source;

        /// <summary>
        /// 指定された測定データ記述子を持つプリミティブの振る舞いを発生させるインスタンスを生成します。
        /// </summary>
        /// <param name="datumDscr"><see cref="Primitives.DataModels.DatumDescriptor"/></param>
        /// <param name="traits"><see cref="SmuTraits"/></param>
        /// <param name="ranging"><see cref="SmuIsRanging"/></param>
        /// <param name="value">SMUに指定された出力電流値</param>
        public SmuIBiasDataGenerator(DataModels.DatumDescriptor datumDscr, SmuTraits traits, SmuIsRanging ranging, double value)
            : base(datumDscr, traits, ranging) {
            // The source value and its resolution are computed once here, from the ranging given
            // at construction.
            this.source = this.CreateIsValue(value);
        }

        /// <summary>
        /// 測点値を発生させます。
        /// </summary>
        /// <returns>測定値を格納した <see cref="IQualifiedDouble"/></returns>
        public override IQualifiedDouble Generate() {
            // Every call returns the same instance, because a current bias has one constant
            // output.
            return this.source;
        }
    }
}
