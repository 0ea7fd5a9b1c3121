using System;

using Agilent.B1500.InterOpModels;

using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {

    /// <summary>
    /// 内部接続が固定された SMU が配線するセレクタ。
    /// </summary>
    /// <threadsafety static="true" instance="true"/>
    [Serializable]
    public class SmuFixedSelectorPort : SelectorPort {

        /// <summary>
        /// SmuFixedSelectorPort クラスの新しいインスタンスを指定したデータで初期化します。
        /// </summary>
        /// <param name="channel">チャネルのパスケーブルが配線されているセレクタチャネル <see cref="SelectorChannel"/></param>
        public SmuFixedSelectorPort (SelectorChannel channel) : base(channel) {
        }

        /// <summary>
        /// このセレクタポートをアイドル状態にします。
        /// </summary>
        /// <param name="cuio">制御ユニットの入出力 <see cref="IControlUnitIO"/></param>
        public override void Idle (IControlUnitIO cuio) {
            // The SMU connection is fixed, so every state sends the same connect command. Idle
            // writes it at once.
            cuio.Write(ConnectSmu(Channel));
        }

        /// <summary>
        /// このセレクタポートを稼働状態にします。
        /// </summary>
        /// <param name="cuio">制御ユニットの入出力 <see cref="IControlUnitIO"/></param>
        public override void Activate (IControlUnitIO cuio) {
            // Activation only queues the connect, so it goes out with the next flush of the queue.
            cuio.Enqueue(ConnectSmu(Channel));
        }

        /// <summary>
        /// このセレクタポートを非稼働状態にします。
        /// </summary>
        /// <param name="cuio">制御ユニットの入出力 <see cref="IControlUnitIO"/></param>
        public override void Inactivate (IControlUnitIO cuio) {
            // Inactivation also queues a connect, because the SMU stays wired to this channel.
            cuio.Enqueue(ConnectSmu(Channel));
        }

        /// <summary>
        /// このセレクタポートを安定化を不要にします。
        /// </summary>
        /// <param name="cuio">制御ユニットの入出力 <see cref="IControlUnitIO"/></param>
        public override void Damp (IControlUnitIO cuio) {
        }

        /// <summary>
        /// このセレクタポートを安定状態にします。
        /// </summary>
        /// <param name="cuio">制御ユニットの入出力 <see cref="IControlUnitIO"/></param>
        public override void Stabilize (IControlUnitIO cuio) {
            // Stabilize writes the connect at once, not through the queue.
            cuio.Write(ConnectSmu(Channel));
        }
    }
}
