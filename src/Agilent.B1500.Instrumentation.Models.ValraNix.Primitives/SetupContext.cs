/*
 * Collects what setups use while being applied: the context's own clone of the unit configuration,
 * the control-unit I/O, the matrix setup context, a collection of retained channel unit ports, and
 * the selector-setting flag that SelectorSemiconductorRelaySetup checks before it writes. The
 * single cuio field serves both the generic and the Spa ISetupContext Cuio properties. Clone
 * builds a new context that shares cuio and matrix with the source, but has its own configuration
 * clone, its own retention collection built from the same ports, and the same flag value. The
 * resource descriptors come from the configuration's Map, and BuildProc acts on its MasklessMap.
 */
using System;

using Agilent.B1500.InterOpModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    /// <summary>
    /// セットアップ環境。
    /// </summary>
    /// <threadsafety static="true" instance="true"/>
    public class SetupContext : ISetupContext, Spa.Primitives.ISetupContext, ICloneable {

        // フィールド
        private UnitConfiguration configuration;
        private IControlUnitIO cuio;
        /// <summary>
        /// Only this reference is stored. A cloned context points to the same matrix object.
        /// </summary>
        private IMatrixSetupContext matrix;
        /// <summary>
        /// The collection object is owned per context. Clone builds a new collection instead of
        /// sharing this one.
        /// </summary>
        private ChannelUnitPortCollection retention;
        /// <summary>
        /// While this is false, SelectorSemiconductorRelaySetup.SetUp returns without writing any
        /// relay commands.
        /// </summary>
        private bool selectorSetting;

        /// <summary>
        /// SetupContext クラスの新しいインスタンスを指定したデータで初期化します。
        /// </summary>
        /// <param name="config">コンフィグレーション情報 <see cref="UnitConfiguration"/></param>
        /// <param name="cuio">制御ユニットの入出力 <see cref="IControlUnitIO"/></param>
        /// <param name="matrix">マトリックスユニットのセットアップ参照実装 <see cref="IMatrixSetupContext"/></param>
        public SetupContext (UnitConfiguration config, IControlUnitIO cuio, IMatrixSetupContext matrix) {
            // The context keeps the result of config.Clone(), not the caller's object.
            configuration = (UnitConfiguration)Verify.NotNull(config).Clone();
            this.cuio = Verify.NotNull(cuio);
            this.matrix = (IMatrixSetupContext)Verify.NotNull(matrix);
            // Retention always starts empty for a context built from parts.
            retention = new ChannelUnitPortCollection();
            // The selector flag starts off, so selector relay setups stay inactive until
            // SelectorSetting is set to true.
            selectorSetting = false;
        }

        /// <summary>
        /// SetupContext クラスの新しいインスタンスを指定したデータで初期化します。
        /// </summary>
        /// <param name="x">初期化データ <see cref="SetupContext"/></param>
        protected SetupContext (SetupContext x) {
            configuration = (UnitConfiguration)x.configuration.Clone();
            // cuio and matrix are shared by reference between the original and the clone, so
            // commands from either context go to the same I/O object.
            cuio = x.cuio;
            matrix = x.matrix;
            // The clone gets a separate collection object filled from x's ports. Adding or
            // removing ports in one context does not change the other's collection.
            retention = new ChannelUnitPortCollection(x.retention.ToArray());
            // The flag is copied as a value, so later changes to it on either context are
            // independent.
            selectorSetting = x.selectorSetting;
        }

        /// <summary>
        /// コンフィグレーション情報 を取得します。
        /// </summary>
        /// <returns>コンフィグレーション情報 <see cref="UnitConfiguration"/></returns>
        public UnitConfiguration Configuration {
            get {
                return configuration;
            }
        }

        /// <summary>
        /// 制御ユニットの入出力 を取得します。
        /// </summary>
        /// <returns>制御ユニットの入出力 <see cref="IControlUnitIO"/></returns>
         public IControlUnitIO Cuio {
             get {
                 return cuio;
             }
         }

        /// <summary>
        /// 制御ユニットの入出力 を取得します。
        /// </summary>
        /// <returns>制御ユニットの入出力</returns>
         Agilent.B1500.Instrumentation.Models.Spa.Primitives.IControlUnitIO Spa.Primitives.ISetupContext.Cuio {
             get {
                 // This explicit implementation returns the same field as the public Cuio, so both
                 // interfaces reach one I/O object.
                 return cuio;
             }
         }

         /// <summary>
         /// マトリックスユニットのセットアップ参照実装 を取得します。
         /// </summary>
         /// <returns>マトリックスユニットのセットアップ参照実装 <see cref="IMatrixSetupContext"/></returns>
         public IMatrixSetupContext Matrix {
             get {
                 return matrix;
             }
         }

        /// <summary>
        /// リテンション情報を取得します。
        /// </summary>
        /// <returns>リテンション情報</returns>
        public ChannelUnitPortCollection Retention {
            get {
                return retention;
            }
        }

        /// <summary>
        /// セレクタの設定状態を取得または設定します。
        /// </summary>
        /// <returns>セレクタの設定状態<para>セレクタを設定する場合はtrue。それ以外はfalse</para></returns>
        public bool SelectorSetting {

            get {
                return this.selectorSetting;
            }

            set {
                // Setting this is how a caller switches selector relay setups on or off for
                // everything that shares this context.
                this.selectorSetting = value;
            }
        }

        /// <summary>
        /// モジュールのリソース記述子を収集します。
        /// </summary>
        /// <remarks>
        ///     <para>リソースマップから貸出し記述子を収集します。</para>
        /// </remarks>
        /// <returns>リソース記述子 <see cref="ResourceDescriptorSet"/></returns>
        public ResourceDescriptorSet GetResourceDescriptors () {
            // This uses the configuration's Map, while BuildProc below works on its MasklessMap.
            return this.configuration.Map.GetResourceDescriptors();
        }

        /// <summary>
        /// リソース情報を構築します。
        /// </summary>
        public void BuildProc() {
            this.configuration.MasklessMap.BuildProc();
        }

        /// <summary>
        /// 現在のインスタンスのディープコピーを行います。
        /// </summary>
        /// <returns>現在のインスタンスのディープコピー</returns>
        public object Clone () {
            // Clone goes through the protected copy constructor, so the sharing and copying rules
            // above apply.
            return new SetupContext(this);
        }
    }
}
