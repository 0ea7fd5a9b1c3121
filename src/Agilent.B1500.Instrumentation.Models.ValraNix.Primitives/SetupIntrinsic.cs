/*
 * Abstract base for SMU setup intrinsics. Its static helpers build IQualifiedDouble values, each
 * with int.MaxValue as the second argument and a valid or invalid qualifier. It also handles the
 * "off" state of power compliance, which is a numeric 0 or NaN, or the text PwrCmpOff, and is
 * stored as a value 0 carrying the PwrCmpOff alias. It shrinks a requested sweep step count to fit
 * the value resolution. Its protected checks for pulse setups (Pwv, Pv, Pwi, Pi) pull out the
 * pulse levels and pass them to shared core checks, which throw when the compliance is outside the
 * limit for those levels.
 */
using System;

using Agilent.B1500.InterOpModels;
using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    /// <summary>
    /// パルス測定に関わる SMU 設定情報をカプセル化するクラス。
    /// </summary>
    [Serializable]
    public abstract class SetupIntrinsic : AutoMarshalByRefObject, ICloneable {

        // コンポーネント定数
        /// <summary>
        /// SMUのパワーコンプライアンスに設定される"OFF"を表す文字列。
        /// </summary>
        public const string PwrCmpOff = "OFF";

        /// <summary>
        /// 現在のインスタンスのディープコピーを行います。
        /// </summary>
        /// <returns>現在のインスタンスのディープコピー</returns>
        public abstract object Clone();

        /// <summary>
        /// 指定された値、分解能で、double型の有効な <see cref="IQualifiedDouble"/> オブジェクトを作成します。
        /// </summary>
        /// <param name="value">double 型の値</param>
        /// <param name="resolution">分解能</param>
        /// <returns><see cref="IQualifiedDouble"/> のインスタンス</returns>
        public static IQualifiedDouble CreateQualifiedDouble(double value, double resolution) {
            // This overload always produces a valid value.
            return CreateQualifiedDouble(value, resolution, true);
        }

        /// <summary>
        /// 指定された値、有効性識別子で、double型の <see cref="IQualifiedDouble"/> オブジェクトを作成します。
        /// </summary>
        /// <param name="value">double 型の値</param>
        /// <param name="resolution">分解能</param>
        /// <param name="valid">有効性識別子</param>
        /// <returns><see cref="IQualifiedDouble"/> のインスタンス</returns>
        public static IQualifiedDouble CreateQualifiedDouble(double value, double resolution, bool valid) {
            // The two branches differ only in the validity qualifier. Value, resolution and the
            // int.MaxValue argument are the same.
            if (!valid) {
                return new QualifiedDouble(value, int.MaxValue, resolution, new InvalidValidityQualifier());
            } else {
                return new QualifiedDouble(value, int.MaxValue, resolution, new ValidValidityQualifier());
            }
        }

        /// <summary>
        /// 消費電力制限による電流制限の無効化を表す文字表現をパースします。
        /// </summary>
        /// <param name="symbol">消費電力制限による電流制限の無効化を表す文字表現</param>
        /// <returns>解析に成功したとき、<see cref="IQualifiedDouble"/> インスタンス。</returns>
        /// <exception cref="ArgumentException">symbol が null か、symbol が有効な消費電力制限による電流制限の無効化を表す文字表現ではない場合にスローされます。</exception>
        public static IQualifiedDouble ParseAsPwrCmp(string symbol) {
            // 検証
            if (IsPwrCmpOff(symbol)) {
                // The parsed result is a FullScaleQualifiedDouble of 0, not the alias object that
                // CreatePwrCmpOff builds. Both hold 0, so IsPwrCmpOff(double) accepts either.
                return new FullScaleQualifiedDouble(0D);
            } else {
                // A plain ArgumentException with no message is thrown for null and for every text
                // other than PwrCmpOff after trimming. For example, " OFF " parses, but "off"
                // throws.
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// 現在選択されているSMUに設定出来る消費電力制限による電流制限の無効化を表すオブジェクトを作成します。
        /// </summary>
        /// <param name="resolution">設定出来る消費電力制限による電流制限の確度。<see cref="SmuTraits.PowerResolution"/></param>
        /// <param name="valid">有効性識別子</param>
        /// <returns>
        /// 現在選択されているSMUで設定可能な消費電力制限による電流制限の無効化を表すオブジェクトが設定された、double型の <see cref="IQualifiedDouble"/> オブジェクト。
        /// </returns>
        public static IQualifiedDouble CreatePwrCmpOff(double resolution, bool valid) {
            // 検証
            if (!valid) {
                // Here the resolution comes from the caller, while CreatePwrCmp takes it from
                // smu.Traits.PowerResolution.
                return new QualifiedDoubleWithAlias(0D, int.MaxValue, resolution, new InvalidValidityQualifier(), PwrCmpOff);
            } else {
                return new QualifiedDoubleWithAlias(0D, int.MaxValue, resolution, new ValidValidityQualifier(), PwrCmpOff);
            }
        }

        /// <summary>
        /// 現在選択されているSMUに設定出来る消費電力制限による電流制限をQualifiedDoubleで作成します。
        /// </summary>
        /// <param name="smu">設定出来る消費電力制限による電流制限をを作成するSMU </param>
        /// <param name="value">消費電力制限による電流制限の値</param>
        /// <returns>現在選択されているSMUで設定可能な消費電力制限による電流制限を表すオブジェクト。</returns>
        public static IQualifiedDouble CreatePwrCmp(Smu smu, double value) {
            // Shortcut that always marks the result valid.
            return CreatePwrCmp(smu, value, true);
        }

        /// <summary>
        /// 現在選択されているSMUに設定出来る消費電力制限による電流制限をQualifiedDoubleで作成します。
        /// </summary>
        /// <param name="smu">設定出来る消費電力制限による電流制限をを作成するSMU </param>
        /// <param name="value">消費電力制限による電流制限の値</param>
        /// <param name="valid">有効性識別子</param>
        /// <returns>
        /// 現在選択されているSMUで設定可能な消費電力制限による電流制限。
        /// <para>値が0の場合は、現在選択されているSMUで設定可能な消費電力制限による電流制限の無効化を表すオブジェクトのフィールド値を流用。</para>
        /// </returns>
        public static IQualifiedDouble CreatePwrCmp(Smu smu, double value, bool valid) {
            // 検証
            Throw.ForNull(smu);
            // This uses the same test as IsPwrCmpOff(double). Both 0 and NaN become the alias
            // object with value 0, so NaN is never stored as a power compliance.
            if (value == 0D || double.IsNaN(value)) { // 正規化
                if (!valid) {
                    return new QualifiedDoubleWithAlias(0D, int.MaxValue, smu.Traits.PowerResolution, new InvalidValidityQualifier(), PwrCmpOff);
                } else {
                    return new QualifiedDoubleWithAlias(0D, int.MaxValue, smu.Traits.PowerResolution, new ValidValidityQualifier(), PwrCmpOff);
                }
            } else {
                // Any other value is kept unchanged, including negative values and infinities.
                // There is no range check here, only the resolution from the SMU's traits.
                if (!valid) {
                    return new QualifiedDouble(value, int.MaxValue, smu.Traits.PowerResolution, new InvalidValidityQualifier());
                } else {
                    return new QualifiedDouble(value, int.MaxValue, smu.Traits.PowerResolution, new ValidValidityQualifier());
                }
            }
        }

        /// <summary>
        /// 消費電力制限による電流制限が無効を表している場合 true を返します。
        /// </summary>
        /// <param name="pwrCmp">pwrCmp</param>
        /// <returns>消費電力制限による電流制限が無効を表している場合 true。それ以外は false</returns>
        public static bool IsPwrCmpOff(double pwrCmp) {
            // The explicit IsNaN call is needed because NaN == 0 is false. Without it, NaN would
            // not count as off.
            return pwrCmp == 0D || double.IsNaN(pwrCmp);
        }

        /// <summary>
        /// 文字列が消費電力制限による電流制限の無効化を表す文字表現で表されている場合 true を返します。
        /// </summary>
        /// <param name="symbol">消費電力制限による電流制限の無効化を表す文字表現</param>
        /// <returns>文字列が消費電力制限による電流制限の無効化を表す文字表現の場合 true。それ以外は false。</returns>
        public static bool IsPwrCmpOff(string symbol) {
            // Surrounding whitespace is trimmed, but the comparison is case-sensitive and exact,
            // so only the exact constant text matches.
            return symbol != null && symbol.Trim() == PwrCmpOff;
        }

        /// <summary>
        /// SetupIntrinsic クラスの新しいインスタンスを初期化します。
        /// </summary>
        protected SetupIntrinsic() {
        }

        /// <summary>
        /// SetupIntrinsic クラスの新しいインスタンスを、指定したデータで初期化します。
        /// </summary>
        /// <param name="x">初期化データ <see cref="SetupIntrinsic"/></param>
        protected SetupIntrinsic(SetupIntrinsic x) {
            // There is no state to copy at this level. The constructor only checks that x is
            // present before derived constructors copy their fields.
            Throw.ForNull(x);
        }

        /// <summary>
        /// 開始値と終了値の分解能で区切られた値の個数のうち、最大の個数を返します。
        /// </summary>
        /// <param name="start">開始値</param>
        /// <param name="stop">終了値</param>
        /// <param name="step">測定点数</param>
        /// <returns>最大の測定点数</returns>
        protected static int AdjustStepByResolution(IQualifiedDouble start, IQualifiedDouble stop, int step) {
            // 開始値と終了値が等しい場合は、1を返す。
            if (start.Value == stop.Value) {
                // The equality test comes first, so a zero-width range returns 1 whatever step is,
                // even 0 or a negative number.
                return 1;
            }

            // 計測点数は、1、2では不正になるが、ここでは意味の無い値とみなす。
            if (step <= 2) {
                // Any requested count of 2 or less becomes 2 once start and stop differ.
                return 2;
            }

            double width = Math.Abs(stop.Value - start.Value);
            double stepWidth = width / (step - 1);
            // The coarser of the two resolutions decides the step count.
            double resolution = Math.Max(start.Resolution, stop.Resolution);

            // 単位以内の測定間隔の場合は、単位で等分した計測点数を返す。
            if (stepWidth < resolution) {
                // Example: start 0, stop 1, resolution 0.1, step 101 gives a step width of 0.01,
                // which is below 0.1, so the result is Math.Round(10) + 1 = 11. Math.Round rounds
                // halves to even by default.
                return (int)Math.Round(width / resolution) + 1;
            }

            // 単位以上の測定間隔の場合は、指定された計測点数を返す。
            return step;
        }

        /// <summary>
        /// 指定された最大パルスレベルに対し、最小パルスレベルに与えられた電流制限値が適切かどうか検証します。
        /// </summary>
        /// <param name="pwv">パルスwithスイープモードのセットアップ</param>
        /// <exception cref="SmuICmpOutOfRangeForVPulseException">最大パルスの絶対値以上の電流制限が与えられた場合にスローされます。</exception>
        protected static void AssertICmpKeepingLowerLimit(Pwv pwv) {
            // ICmpが小さいほうのパルス範囲に維持される限界値までをチェック
            double vpp = Math.Max(
                Math.Abs(pwv.PulsePeakStart - pwv.PulseBase),
                Math.Abs(pwv.PulsePeakStop - pwv.PulseBase));
            // vpp is the larger distance from base to either peak. Example: base 0, start -3, stop
            // 5 gives vpp 5.
            AssertICmpKeepingLowerLimit(vpp, pwv.Compliance);
        }

        /// <summary>
        /// 指定された最大パルスレベルに対し、最小パルスレベルに与えられた電流制限値が適切かどうか検証します。
        /// </summary>
        /// <param name="pv">パルスモードのセットアップ</param>
        /// <exception cref="SmuICmpOutOfRangeForVPulseException">最大パルスの絶対値以上の電流制限が与えられた場合にスローされます。</exception>
        protected static void AssertICmpKeepingLowerLimit(Pv pv) {
            // ICmpが小さいほうのパルス範囲に維持される限界値までをチェック
            double vpp = Math.Abs(
                pv.PulsePeak - pv.PulseBase);
            // With a single peak, vpp is simply |peak - base|.
            AssertICmpKeepingLowerLimit(vpp, pv.Compliance);
        }

        /// <summary>
        /// 指定された最大パルスレベルに対し、最小パルスレベルに与えられた電圧制限値が適切かどうか検証します。
        /// </summary>
        /// <param name="pwi">パルスwithスイープモードのセットアップ</param>
        /// <exception cref="SmuVCmpOutOfRangeForIPulseException">パルスベースがゼロ以外かつ絶対値が10uA以下かつ指定された最大パルスの絶対値が10uAを超える場合、または、指定された最大パルスがすべてゼロ(パルスベースがゼロ)である場合に、指定された電圧制限値が200mVより大きい場合にスローされます。</exception>
        protected static void AssertVCmpInRange(Pwi pwi) {
            // PulsePeakStart, PulsePeakStop and PulseBase are all passed as pulse levels, so each
            // is checked against the 10 uA range.
            AssertVCmpInRange(
                pwi.Compliance,
                pwi.PulsePeakStart,
                pwi.PulsePeakStop,
                pwi.PulseBase
            );
        }

        /// <summary>
        /// 指定された最大パルスレベルに対し、最小パルスレベルに与えられた電圧制限値が適切かどうか検証します。
        /// </summary>
        /// <param name="pi">パルスモードのセットアップ</param>
        /// <exception cref="SmuVCmpOutOfRangeForIPulseException">パルスベースがゼロ以外かつ絶対値が10uA以下かつ指定された最大パルスの絶対値が10uAを超える場合、または、指定された最大パルスがすべてゼロ(パルスベースがゼロ)である場合に、指定された電圧制限値が200mVより大きい場合にスローされます。</exception>
        protected static void AssertVCmpInRange(Pi pi) {
            // The peak and the base are the two levels checked.
            AssertVCmpInRange(
                pi.Compliance,
                pi.PulsePeak,
                pi.PulseBase
            );
        }

        private static void AssertICmpKeepingLowerLimit(double vpp, double compliance) {
            double limitedCompliance = 0d;

            // 設定値判定
            if (vpp > 0d && vpp <= 2d) {
                limitedCompliance = 2e-9d;
            } else if (vpp <= 20d) {
                // Example: vpp 10 gives 1.111e-5 - 2.22e-6 = 8.89e-6. At vpp 20 the formula gives
                // 20e-6, the same as the flat limit above 20.
                limitedCompliance = vpp * 1.111e-6d - 2.22e-6d;
            } else {
                limitedCompliance = 20e-6d;
            }

            // 検証
            if (compliance <= limitedCompliance) {
                throw new SmuICmpOutOfRangeForVPulseException(vpp, limitedCompliance);
            }
        }

        /// <summary>
        /// 指定された最大パルスレベルに対し、最小パルスレベルに与えられた電圧制限値が適切かどうか検証します。
        /// </summary>
        /// <param name="compliance">最大パルスに対して指定された電圧制限値</param>
        /// <param name="pulses">最大パルスレベルの集合</param>
        /// <exception cref="SmuVCmpOutOfRangeForIPulseException">パルスベースがゼロ以外かつ絶対値が10uA以下かつ指定された最大パルスの絶対値が10uAを超える場合、または、指定された最大パルスがすべてゼロ(パルスベースがゼロ)である場合に、指定された電圧制限値が200mVより大きい場合にスローされます。</exception>
        protected static void AssertVCmpInRange(double compliance, params double[] pulses) {
            // 出力判定
            int offPulseLevelCount = 0;
            // The loop throws at the first non-zero level whose magnitude is at most the 10 uA
            // range maximum, if the compliance is above 2. The compliance is compared without
            // Math.Abs.
            foreach (double pulse in pulses) {

                // OFFパルスレベル数カウント
                if (pulse == 0D) {
                    // Zero levels are counted for the all-zero check after the loop and never
                    // trigger the in-loop check.
                    offPulseLevelCount++;
                }

                // 検査対象判定
                if (0D < Math.Abs(pulse) &&
                        Math.Abs(pulse) <= SmuIsRange.Is10uA.AbsMaxValue &&
                        compliance > 2D) {

                    throw new SmuVCmpOutOfRangeForIPulseException();
                }
            }

            // 検証（パルスが全部ゼロの場合）
            if (offPulseLevelCount == pulses.Length && compliance > 2D) {
                // Example: levels (0, 0, 0) with compliance 3 throw, while compliance 2 passes. An
                // empty array also throws when compliance is above 2, because 0 equals a Length of
                // 0.
                throw new SmuVCmpOutOfRangeForIPulseException();
            }
        }
    }
}
