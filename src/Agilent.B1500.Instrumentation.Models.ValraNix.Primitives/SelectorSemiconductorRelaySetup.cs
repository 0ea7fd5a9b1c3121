/*
 * Holds an on/off state for the selector's semiconductor relays on channels 1 and 3, and exposes
 * each state as a descriptor from the SemiconductorRelayState candidate set. Setting a channel
 * checks the descriptor with FindInSet, then maps PGOpen to Switch.Off and any other member of the
 * set to Switch.On. Reading a channel maps Off back to PGOpen and On to Default. SetUp writes a
 * DisconnectAux command through the context's Cuio for each channel that is Off, but only while
 * the context's SelectorSetting flag is true. Both relays start On, so a default instance writes
 * nothing.
 */
using System;

using Agilent.B1500.InterOpModels;
using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    /// <summary>
    /// 半導体リレーのセットアップ情報。
    /// </summary>
    /// <threadsafety static="true" instance="true"/>
    [Serializable()]
    public class SelectorSemiconductorRelaySetup : Setup, ISelectorSemiconductorRelaySetup {

        // フィールド
        private Intrinsics.Switch ch1Relay;
        /// <summary>
        /// Each relay field holds On or Off only. Off is the only state that makes SetUp write a
        /// command for that channel.
        /// </summary>
        private Intrinsics.Switch ch3Relay;

        /// <overloads>初期化します。</overloads>
        /// <summary>
        /// SelectorSemiconductorRelaySetup クラスの新しいインスタンスを既定値で初期化します。
        /// </summary>
        public SelectorSemiconductorRelaySetup()
            : this(new NullSetupContext()) {
        }

        /// <summary>
        /// SelectorSemiconductorRelaySetup クラスの新しいインスタンスを既定値で初期化します。
        /// </summary>
        /// <param name="context">セットアップ環境。<see cref="ISetupContext"/>。</param>
        public SelectorSemiconductorRelaySetup(ISetupContext context)
            : base(context) {
            // 初期化
            this.ch1Relay = Intrinsics.Switch.On;
            // Starting On means a new setup reads Default on both channels, and SetUp sends no
            // command.
            this.ch3Relay = Intrinsics.Switch.On;
        }

        /// <summary>
        /// SelectorSemiconductorRelaySetup クラスの新しいインスタンスを指定したデータで初期化します。
        /// </summary>
        /// <param name="x">初期化データ <see cref="SelectorSemiconductorRelaySetup"/></param>
        protected SelectorSemiconductorRelaySetup (SelectorSemiconductorRelaySetup x)
            : base(x) {
            // Clone relies on this constructor, so the copy starts with the same On/Off states as
            // x, taken from each switch's Clone result.
            this.ch1Relay = (Intrinsics.Switch)x.ch1Relay.Clone();
            this.ch3Relay = (Intrinsics.Switch)x.ch3Relay.Clone();
        }

        /// <summary>
        /// SelectorSemiconductorRelaySetup クラスのインスタンスを含むセットアップ情報の有効性を取得します。
        /// </summary>
        public bool Enabled {
            get {
                // The context is read on every access, so Enabled follows later changes to the
                // context's SelectorSetting flag.
                return GetEnabled();
            }
        }

        /// <summary>
        /// チャネル1に対する半導体リレーのセットアップ条件を取得します。
        /// </summary>
        /// <returns>パルスジェネレータ接続状態を表すセットアップ条件(<see cref="SemiconductorRelayState"/>)。参照番号で指定可能</returns>
        public virtual IDescriptor Channel1 {
            get {
                return GetChannel1();
            }
            set {
                // A null value is replaced by Default and then passes through the same set check
                // as any other value.
                SetChannel1(value == null ?  SemiconductorRelayState.Default : value);
            }
        }

        /// <summary>
        /// チャネル3に対する半導体リレーのセットアップ条件を取得します。
        /// </summary>
        /// <returns>パルスジェネレータ接続状態を表すセットアップ条件(<see cref="SemiconductorRelayState"/>)。参照番号で指定可能</returns>
        public virtual IDescriptor Channel3 {
            get {
                return GetChannel3();
            }
            set {
                // Same null handling as Channel1. The two channels are stored and checked
                // independently.
                SetChannel3(value == null ? SemiconductorRelayState.Default : value);
            }
        }

        /// <summary>
        /// 半導体リレーのセットアップ条件の候補集合を取得します。
        /// </summary>
        /// <returns>半導体リレーのセットアップ条件の候補集合 (<see cref="SemiconductorRelayState.Set"/>) </returns>
        public IDescriptorSet Candidates {
            get {
                // The static set returned here is also the set passed to the out-of-options
                // exception when a setter rejects a value.
                return SemiconductorRelayState.Set;
            }
        }

        /// <summary>
        /// 現在のSelectorSemiconductorRelaySetupインスタンスのディープコピーを行います。
        /// </summary>
        /// <returns>SelectorSemiconductorRelaySetupのディープコピー</returns>
        public override object Clone() {
            // The copy goes through the protected copy constructor, which copies the base Setup
            // data and both relay states.
            return new SelectorSemiconductorRelaySetup(this);
        }

        /// <overloads>
        /// セレクタに適用する半導体リレーのセットアップを行います。
        /// </overloads>
        /// <summary>
        /// セレクタに適用する半導体リレーのセットアップを行います。
        /// </summary>
        public override void SetUp() {
            // When the context flag is false, nothing is written, whatever the channel states are.
            if (!GetEnabled()) {
                return;
            }
            if (this.ch1Relay.Equals(Intrinsics.Switch.Off)) {
                // If both channels are Off, two separate commands are written, channel 1 first,
                // then channel 3.
                Context.Cuio.Write(SelectorPort.DisconnectAux(SelectorChannel.Ch1));
            }
            if (this.ch3Relay.Equals(Intrinsics.Switch.Off)) {
                Context.Cuio.Write(SelectorPort.DisconnectAux(SelectorChannel.Ch3));
            }
        }

        private bool GetEnabled() {
            // This is not cached. It reads the shared context flag each time.
            return Context.SelectorSetting;
        }

        /// <summary>
        /// チャネル1のパルスジェネレータ接続状態情報を取得します。
        /// </summary>
        /// <returns>
        ///     <para>パルスジェネレータ接続状態を表すセットアップ条件(<see cref="SemiconductorRelayState"/>)。参照番号で指定可能</para>
        /// </returns>
        private IDescriptor GetChannel1 () {
            // 出力判定
            if (this.ch1Relay.Equals(Intrinsics.Switch.Off)) {
                // Only Off reads back as PGOpen. On always reads as Default, whichever non-PGOpen
                // candidate was assigned.
                return SemiconductorRelayState.PGOpen;
            }
            // 既定値
            return SemiconductorRelayState.Default;
        }

        /// <summary>
        /// チャネル1のパルスジェネレータ接続状態を更新します。
        /// </summary>
        /// <param name="value">パルスジェネレータ接続状態を表すセットアップ条件(<see cref="SemiconductorRelayState"/>)。参照番号で指定可能</param>
        /// <exception cref="SelectorSemiconductorRelayOutOfOptionsException">value が候補集合 <see cref="SemiconductorRelayState.Set"/> に属さなかった場合にスローされます。</exception>
        private void SetChannel1(IDescriptor value) {
            // 検証
            IDescriptor result = SemiconductorRelayState.FindInSet(value);
            // A null result means value is outside the candidate set. The throw happens before the
            // field is written, so the old state is kept.
            if (result == null) {
                throw new SelectorSemiconductorRelayOutOfOptionsException("CH 1", value, Candidates);
            }
            // Example: assigning PGOpen stores Off. Assigning any other found member stores On,
            // which later reads back as Default.
            this.ch1Relay = result.Equals(SemiconductorRelayState.PGOpen) ? Intrinsics.Switch.Off : Intrinsics.Switch.On;
        }

        /// <summary>
        /// チャネル3のパルスジェネレータ接続状態情報を取得します。
        /// </summary>
        /// <returns>
        ///     <para>パルスジェネレータ接続状態を表すセットアップ条件(<see cref="SemiconductorRelayState"/>)。参照番号で指定可能</para>
        /// </returns>
        private IDescriptor GetChannel3 () {
            // 出力判定
            if (this.ch3Relay.Equals(Intrinsics.Switch.Off)) {
                return SemiconductorRelayState.PGOpen;
            }
            // 既定値
            return SemiconductorRelayState.Default;
        }

        /// <summary>
        /// チャネル3のパルスジェネレータ接続状態を更新します。
        /// </summary>
        /// <param name="value">パルスジェネレータ接続状態を表すセットアップ条件(<see cref="SemiconductorRelayState"/>)。参照番号で指定可能</param>
        /// <exception cref="SelectorSemiconductorRelayOutOfOptionsException">value が候補集合 <see cref="SemiconductorRelayState.Set"/> に属さなかった場合にスローされます。</exception>
        private void SetChannel3(IDescriptor value) {
            // 検証
            IDescriptor result = SemiconductorRelayState.FindInSet(value);
            if (result == null) {
                throw new SelectorSemiconductorRelayOutOfOptionsException("CH 3", value, Candidates);
            }
            // Same mapping as channel 1. PGOpen gives Off, and every other accepted member gives
            // On.
            this.ch3Relay = result.Equals(SemiconductorRelayState.PGOpen) ? Intrinsics.Switch.Off : Intrinsics.Switch.On;
        }
    }
}
