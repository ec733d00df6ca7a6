namespace YAHomeWindows.Properties {
    /// <summary>
    ///   厳密に型付けされたリソース クラスなどを返します。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して
    // ResGen を再実行するか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("YAHomeWindows.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての参照に対して
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ID000_00 {
            get {
                return ResourceManager.GetString("ID000_00", resourceCulture);
            }
        }
        
        public static string ID000_01 {
            get {
                return ResourceManager.GetString("ID000_01", resourceCulture);
            }
        }
        
        public static string ID000_02 {
            get {
                return ResourceManager.GetString("ID000_02", resourceCulture);
            }
        }
        
        public static string ID000_03 {
            get {
                return ResourceManager.GetString("ID000_03", resourceCulture);
            }
        }
        
        public static string ID000_04 {
            get {
                return ResourceManager.GetString("ID000_04", resourceCulture);
            }
        }
        
        public static string ID000_05 {
            get {
                return ResourceManager.GetString("ID000_05", resourceCulture);
            }
        }
        
        public static string ID000_06 {
            get {
                return ResourceManager.GetString("ID000_06", resourceCulture);
            }
        }
        
        public static string ID000_07 {
            get {
                return ResourceManager.GetString("ID000_07", resourceCulture);
            }
        }
        
        public static string ID000_08 {
            get {
                return ResourceManager.GetString("ID000_08", resourceCulture);
            }
        }
        
        public static string ID000_09 {
            get {
                return ResourceManager.GetString("ID000_09", resourceCulture);
            }
        }
        
        public static string ID000_10 {
            get {
                return ResourceManager.GetString("ID000_10", resourceCulture);
            }
        }
        
        public static string ID000_11 {
            get {
                return ResourceManager.GetString("ID000_11", resourceCulture);
            }
        }
        
        public static string ID000_12 {
            get {
                return ResourceManager.GetString("ID000_12", resourceCulture);
            }
        }
        
        public static string ID000_13 {
            get {
                return ResourceManager.GetString("ID000_13", resourceCulture);
            }
        }
        
        public static string ID000_14 {
            get {
                return ResourceManager.GetString("ID000_14", resourceCulture);
            }
        }
        
        public static string ID000_15 {
            get {
                return ResourceManager.GetString("ID000_15", resourceCulture);
            }
        }
        
        public static string ID000_16 {
            get {
                return ResourceManager.GetString("ID000_16", resourceCulture);
            }
        }
        
        public static string ID000_16_9 {
            get {
                return ResourceManager.GetString("ID000_16_9", resourceCulture);
            }
        }
        
        public static string ID000_17 {
            get {
                return ResourceManager.GetString("ID000_17", resourceCulture);
            }
        }
        
        public static string ID000_18 {
            get {
                return ResourceManager.GetString("ID000_18", resourceCulture);
            }
        }
        
        public static string ID000_19 {
            get {
                return ResourceManager.GetString("ID000_19", resourceCulture);
            }
        }
        
        public static string ID000_20 {
            get {
                return ResourceManager.GetString("ID000_20", resourceCulture);
            }
        }
        
        public static string ID001_01 {
            get {
                return ResourceManager.GetString("ID001_01", resourceCulture);
            }
        }
        
        public static string ID001_02 {
            get {
                return ResourceManager.GetString("ID001_02", resourceCulture);
            }
        }
        
        public static string ID001_03 {
            get {
                return ResourceManager.GetString("ID001_03", resourceCulture);
            }
        }
        
        public static string ID001_04 {
            get {
                return ResourceManager.GetString("ID001_04", resourceCulture);
            }
        }
        
        public static string ID001_05 {
            get {
                return ResourceManager.GetString("ID001_05", resourceCulture);
            }
        }
        
        public static string ID001_06 {
            get {
                return ResourceManager.GetString("ID001_06", resourceCulture);
            }
        }
        
        public static string ID001_07 {
            get {
                return ResourceManager.GetString("ID001_07", resourceCulture);
            }
        }
        
        public static string ID001_08 {
            get {
                return ResourceManager.GetString("ID001_08", resourceCulture);
            }
        }
        
        public static string ID001_09 {
            get {
                return ResourceManager.GetString("ID001_09", resourceCulture);
            }
        }
        
        public static string ID001_10 {
            get {
                return ResourceManager.GetString("ID001_10", resourceCulture);
            }
        }
        
        public static string ID001_11 {
            get {
                return ResourceManager.GetString("ID001_11", resourceCulture);
            }
        }
        
        public static string ID001_12 {
            get {
                return ResourceManager.GetString("ID001_12", resourceCulture);
            }
        }
        
        public static string ID002_00_0 {
            get {
                return ResourceManager.GetString("ID002_00_0", resourceCulture);
            }
        }
        
        public static string ID002_00_1 {
            get {
                return ResourceManager.GetString("ID002_00_1", resourceCulture);
            }
        }
        
        public static string ID002_00_15 {
            get {
                return ResourceManager.GetString("ID002_00_15", resourceCulture);
            }
        }
        
        public static string ID002_00_9 {
            get {
                return ResourceManager.GetString("ID002_00_9", resourceCulture);
            }
        }
        
        public static string ID003_00 {
            get {
                return ResourceManager.GetString("ID003_00", resourceCulture);
            }
        }
        
        public static string ID004_00 {
            get {
                return ResourceManager.GetString("ID004_00", resourceCulture);
            }
        }
        
        public static string ID004_01 {
            get {
                return ResourceManager.GetString("ID004_01", resourceCulture);
            }
        }
        
        public static string ID005_00 {
            get {
                return ResourceManager.GetString("ID005_00", resourceCulture);
            }
        }
        
        public static string ID005_01 {
            get {
                return ResourceManager.GetString("ID005_01", resourceCulture);
            }
        }
        
        public static string ID005_02 {
            get {
                return ResourceManager.GetString("ID005_02", resourceCulture);
            }
        }
        
        public static string ID005_03 {
            get {
                return ResourceManager.GetString("ID005_03", resourceCulture);
            }
        }
        
        public static string ID005_04 {
            get {
                return ResourceManager.GetString("ID005_04", resourceCulture);
            }
        }
        
        public static string ID005_05 {
            get {
                return ResourceManager.GetString("ID005_05", resourceCulture);
            }
        }
        
        public static string ID005_06 {
            get {
                return ResourceManager.GetString("ID005_06", resourceCulture);
            }
        }
        
        public static string ID005_07 {
            get {
                return ResourceManager.GetString("ID005_07", resourceCulture);
            }
        }
        
        public static string ID005_08 {
            get {
                return ResourceManager.GetString("ID005_08", resourceCulture);
            }
        }
        
        public static string ID005_09 {
            get {
                return ResourceManager.GetString("ID005_09", resourceCulture);
            }
        }
        
        public static string ID005_10 {
            get {
                return ResourceManager.GetString("ID005_10", resourceCulture);
            }
        }
        
        public static string ID005_11 {
            get {
                return ResourceManager.GetString("ID005_11", resourceCulture);
            }
        }
        
        public static string ID006_00 {
            get {
                return ResourceManager.GetString("ID006_00", resourceCulture);
            }
        }
        
        public static string ID006_01 {
            get {
                return ResourceManager.GetString("ID006_01", resourceCulture);
            }
        }
        
        public static string ID006_02 {
            get {
                return ResourceManager.GetString("ID006_02", resourceCulture);
            }
        }
        
        public static string ID007_00 {
            get {
                return ResourceManager.GetString("ID007_00", resourceCulture);
            }
        }
        
        public static string ID007_01 {
            get {
                return ResourceManager.GetString("ID007_01", resourceCulture);
            }
        }
        
        public static string ID007_02 {
            get {
                return ResourceManager.GetString("ID007_02", resourceCulture);
            }
        }
        
        public static string ID008_00 {
            get {
                return ResourceManager.GetString("ID008_00", resourceCulture);
            }
        }
        
        public static string ID008_01 {
            get {
                return ResourceManager.GetString("ID008_01", resourceCulture);
            }
        }
        
        public static string ID008_02 {
            get {
                return ResourceManager.GetString("ID008_02", resourceCulture);
            }
        }
        
        public static string ID008_03 {
            get {
                return ResourceManager.GetString("ID008_03", resourceCulture);
            }
        }
        
        public static string ID101_00 {
            get {
                return ResourceManager.GetString("ID101_00", resourceCulture);
            }
        }
        
        public static string ID101_01 {
            get {
                return ResourceManager.GetString("ID101_01", resourceCulture);
            }
        }
        
        public static string ID102_00 {
            get {
                return ResourceManager.GetString("ID102_00", resourceCulture);
            }
        }
        
        public static string ID102_01 {
            get {
                return ResourceManager.GetString("ID102_01", resourceCulture);
            }
        }
        
        public static string ID102_02 {
            get {
                return ResourceManager.GetString("ID102_02", resourceCulture);
            }
        }
        
        public static string ID103_00 {
            get {
                return ResourceManager.GetString("ID103_00", resourceCulture);
            }
        }
        
        public static string ID103_01 {
            get {
                return ResourceManager.GetString("ID103_01", resourceCulture);
            }
        }
        
        public static string ID103_02 {
            get {
                return ResourceManager.GetString("ID103_02", resourceCulture);
            }
        }
        
        public static string ID103_03 {
            get {
                return ResourceManager.GetString("ID103_03", resourceCulture);
            }
        }
        
        public static string ID103_04 {
            get {
                return ResourceManager.GetString("ID103_04", resourceCulture);
            }
        }
        
        public static string ID103_05 {
            get {
                return ResourceManager.GetString("ID103_05", resourceCulture);
            }
        }
        
        public static string ID201_00 {
            get {
                return ResourceManager.GetString("ID201_00", resourceCulture);
            }
        }
        
        public static string ID201_01 {
            get {
                return ResourceManager.GetString("ID201_01", resourceCulture);
            }
        }
        
        public static string ID201_02 {
            get {
                return ResourceManager.GetString("ID201_02", resourceCulture);
            }
        }
        
        public static string ID201_03 {
            get {
                return ResourceManager.GetString("ID201_03", resourceCulture);
            }
        }
        
        public static string ID201_04 {
            get {
                return ResourceManager.GetString("ID201_04", resourceCulture);
            }
        }
        
        public static string ID201_05 {
            get {
                return ResourceManager.GetString("ID201_05", resourceCulture);
            }
        }
        
        public static string ID201_06 {
            get {
                return ResourceManager.GetString("ID201_06", resourceCulture);
            }
        }
        
        public static string ID201_07 {
            get {
                return ResourceManager.GetString("ID201_07", resourceCulture);
            }
        }
        
        public static string ID201_08 {
            get {
                return ResourceManager.GetString("ID201_08", resourceCulture);
            }
        }
        
        public static string ID201_09 {
            get {
                return ResourceManager.GetString("ID201_09", resourceCulture);
            }
        }
        
        public static string ID201_10 {
            get {
                return ResourceManager.GetString("ID201_10", resourceCulture);
            }
        }
        
        public static string ID201_11 {
            get {
                return ResourceManager.GetString("ID201_11", resourceCulture);
            }
        }
        
        public static string ID201_12 {
            get {
                return ResourceManager.GetString("ID201_12", resourceCulture);
            }
        }
        
        public static string ID201_13 {
            get {
                return ResourceManager.GetString("ID201_13", resourceCulture);
            }
        }
        
        public static string ID201_14 {
            get {
                return ResourceManager.GetString("ID201_14", resourceCulture);
            }
        }
        
        public static string ID201_15 {
            get {
                return ResourceManager.GetString("ID201_15", resourceCulture);
            }
        }
        
        public static string ID201_16 {
            get {
                return ResourceManager.GetString("ID201_16", resourceCulture);
            }
        }
        
        public static string ID201_17 {
            get {
                return ResourceManager.GetString("ID201_17", resourceCulture);
            }
        }
        
        public static string ID201_18 {
            get {
                return ResourceManager.GetString("ID201_18", resourceCulture);
            }
        }
        
        public static string ID201_19 {
            get {
                return ResourceManager.GetString("ID201_19", resourceCulture);
            }
        }
        
        public static string ID201_19_9 {
            get {
                return ResourceManager.GetString("ID201_19_9", resourceCulture);
            }
        }
        
        public static string ID201_20 {
            get {
                return ResourceManager.GetString("ID201_20", resourceCulture);
            }
        }
        
        public static string ID201_21 {
            get {
                return ResourceManager.GetString("ID201_21", resourceCulture);
            }
        }
        
        public static string ID201_22 {
            get {
                return ResourceManager.GetString("ID201_22", resourceCulture);
            }
        }
        
        public static string ID201_23 {
            get {
                return ResourceManager.GetString("ID201_23", resourceCulture);
            }
        }
        
        public static string ID201_24 {
            get {
                return ResourceManager.GetString("ID201_24", resourceCulture);
            }
        }
        
        public static string ID201_25 {
            get {
                return ResourceManager.GetString("ID201_25", resourceCulture);
            }
        }
        
        public static string ID201_26 {
            get {
                return ResourceManager.GetString("ID201_26", resourceCulture);
            }
        }
        
        public static string ID202_00 {
            get {
                return ResourceManager.GetString("ID202_00", resourceCulture);
            }
        }
        
        public static string ID202_01 {
            get {
                return ResourceManager.GetString("ID202_01", resourceCulture);
            }
        }
        
        public static string ID202_01_0 {
            get {
                return ResourceManager.GetString("ID202_01_0", resourceCulture);
            }
        }
        
        public static string ID202_02 {
            get {
                return ResourceManager.GetString("ID202_02", resourceCulture);
            }
        }
        
        public static string ID202_02_0 {
            get {
                return ResourceManager.GetString("ID202_02_0", resourceCulture);
            }
        }
        
        public static string ID202_03 {
            get {
                return ResourceManager.GetString("ID202_03", resourceCulture);
            }
        }
        
        public static string ID202_03_0 {
            get {
                return ResourceManager.GetString("ID202_03_0", resourceCulture);
            }
        }
        
        public static string ID202_04 {
            get {
                return ResourceManager.GetString("ID202_04", resourceCulture);
            }
        }
        
        public static string ID202_04_0 {
            get {
                return ResourceManager.GetString("ID202_04_0", resourceCulture);
            }
        }
        
        public static string ID202_05 {
            get {
                return ResourceManager.GetString("ID202_05", resourceCulture);
            }
        }
        
        public static string ID202_05_0 {
            get {
                return ResourceManager.GetString("ID202_05_0", resourceCulture);
            }
        }
        
        public static string ID202_06 {
            get {
                return ResourceManager.GetString("ID202_06", resourceCulture);
            }
        }
        
        public static string ID202_06_0 {
            get {
                return ResourceManager.GetString("ID202_06_0", resourceCulture);
            }
        }
        
        public static string ID202_07 {
            get {
                return ResourceManager.GetString("ID202_07", resourceCulture);
            }
        }
        
        public static string ID202_07_0 {
            get {
                return ResourceManager.GetString("ID202_07_0", resourceCulture);
            }
        }
        
        public static string ID202_08 {
            get {
                return ResourceManager.GetString("ID202_08", resourceCulture);
            }
        }
        
        public static string ID202_08_0 {
            get {
                return ResourceManager.GetString("ID202_08_0", resourceCulture);
            }
        }
        
        public static string ID202_09 {
            get {
                return ResourceManager.GetString("ID202_09", resourceCulture);
            }
        }
        
        public static string ID202_09_0 {
            get {
                return ResourceManager.GetString("ID202_09_0", resourceCulture);
            }
        }
        
        public static string ID202_10 {
            get {
                return ResourceManager.GetString("ID202_10", resourceCulture);
            }
        }
        
        public static string ID202_10_0 {
            get {
                return ResourceManager.GetString("ID202_10_0", resourceCulture);
            }
        }
        
        public static string ID202_11 {
            get {
                return ResourceManager.GetString("ID202_11", resourceCulture);
            }
        }
        
        public static string ID202_11_0 {
            get {
                return ResourceManager.GetString("ID202_11_0", resourceCulture);
            }
        }
        
        public static string ID202_12 {
            get {
                return ResourceManager.GetString("ID202_12", resourceCulture);
            }
        }
        
        public static string ID202_12_0 {
            get {
                return ResourceManager.GetString("ID202_12_0", resourceCulture);
            }
        }
        
        public static string ID203_00 {
            get {
                return ResourceManager.GetString("ID203_00", resourceCulture);
            }
        }
        
        public static string ID203_01 {
            get {
                return ResourceManager.GetString("ID203_01", resourceCulture);
            }
        }
        
        public static string ID203_02 {
            get {
                return ResourceManager.GetString("ID203_02", resourceCulture);
            }
        }
        
        public static string ID203_03 {
            get {
                return ResourceManager.GetString("ID203_03", resourceCulture);
            }
        }
        
        public static string ID203_04 {
            get {
                return ResourceManager.GetString("ID203_04", resourceCulture);
            }
        }
        
        public static string ID203_05 {
            get {
                return ResourceManager.GetString("ID203_05", resourceCulture);
            }
        }
        
        public static string ID203_06 {
            get {
                return ResourceManager.GetString("ID203_06", resourceCulture);
            }
        }
        
        public static string ID203_07 {
            get {
                return ResourceManager.GetString("ID203_07", resourceCulture);
            }
        }
        
        public static string ID203_08 {
            get {
                return ResourceManager.GetString("ID203_08", resourceCulture);
            }
        }
        
        public static string ID203_09 {
            get {
                return ResourceManager.GetString("ID203_09", resourceCulture);
            }
        }
        
        public static string ID203_10 {
            get {
                return ResourceManager.GetString("ID203_10", resourceCulture);
            }
        }
        
        public static string ID203_11 {
            get {
                return ResourceManager.GetString("ID203_11", resourceCulture);
            }
        }
        
        public static string ID203_12 {
            get {
                return ResourceManager.GetString("ID203_12", resourceCulture);
            }
        }
        
        public static string ID203_13 {
            get {
                return ResourceManager.GetString("ID203_13", resourceCulture);
            }
        }
        
        public static string ID203_14 {
            get {
                return ResourceManager.GetString("ID203_14", resourceCulture);
            }
        }
        
        public static string ID203_15 {
            get {
                return ResourceManager.GetString("ID203_15", resourceCulture);
            }
        }
        
        public static string ID203_16 {
            get {
                return ResourceManager.GetString("ID203_16", resourceCulture);
            }
        }
        
        public static string ID204_00 {
            get {
                return ResourceManager.GetString("ID204_00", resourceCulture);
            }
        }
        
        public static string ID204_01 {
            get {
                return ResourceManager.GetString("ID204_01", resourceCulture);
            }
        }
        
        public static string ID205_00 {
            get {
                return ResourceManager.GetString("ID205_00", resourceCulture);
            }
        }
        
        public static string ID205_01 {
            get {
                return ResourceManager.GetString("ID205_01", resourceCulture);
            }
        }
        
        public static string ID205_02 {
            get {
                return ResourceManager.GetString("ID205_02", resourceCulture);
            }
        }
        
        public static string ID205_03 {
            get {
                return ResourceManager.GetString("ID205_03", resourceCulture);
            }
        }
        
        public static string ID205_04 {
            get {
                return ResourceManager.GetString("ID205_04", resourceCulture);
            }
        }
        
        public static string ID205_05 {
            get {
                return ResourceManager.GetString("ID205_05", resourceCulture);
            }
        }
        
        public static string ID205_06 {
            get {
                return ResourceManager.GetString("ID205_06", resourceCulture);
            }
        }
        
        public static string ID205_07 {
            get {
                return ResourceManager.GetString("ID205_07", resourceCulture);
            }
        }
        
        public static string ID206_00 {
            get {
                return ResourceManager.GetString("ID206_00", resourceCulture);
            }
        }
        
        public static string ID206_01 {
            get {
                return ResourceManager.GetString("ID206_01", resourceCulture);
            }
        }
        
        public static string ID206_02 {
            get {
                return ResourceManager.GetString("ID206_02", resourceCulture);
            }
        }
        
        public static string ID206_03 {
            get {
                return ResourceManager.GetString("ID206_03", resourceCulture);
            }
        }
        
        public static string ID206_04 {
            get {
                return ResourceManager.GetString("ID206_04", resourceCulture);
            }
        }
        
        public static string ID206_05 {
            get {
                return ResourceManager.GetString("ID206_05", resourceCulture);
            }
        }
        
        public static string ID206_06 {
            get {
                return ResourceManager.GetString("ID206_06", resourceCulture);
            }
        }
        
        public static string ID206_07 {
            get {
                return ResourceManager.GetString("ID206_07", resourceCulture);
            }
        }
        
        public static string ID206_08 {
            get {
                return ResourceManager.GetString("ID206_08", resourceCulture);
            }
        }
        
        public static string ID206_09 {
            get {
                return ResourceManager.GetString("ID206_09", resourceCulture);
            }
        }
        
        public static string ID206_10 {
            get {
                return ResourceManager.GetString("ID206_10", resourceCulture);
            }
        }
        
        public static string ID206_11 {
            get {
                return ResourceManager.GetString("ID206_11", resourceCulture);
            }
        }
        
        public static string ID206_12 {
            get {
                return ResourceManager.GetString("ID206_12", resourceCulture);
            }
        }
        
        public static string ID206_13 {
            get {
                return ResourceManager.GetString("ID206_13", resourceCulture);
            }
        }
        
        public static string ID207_00 {
            get {
                return ResourceManager.GetString("ID207_00", resourceCulture);
            }
        }
        
        public static string ID207_01 {
            get {
                return ResourceManager.GetString("ID207_01", resourceCulture);
            }
        }
        
        public static string ID207_02 {
            get {
                return ResourceManager.GetString("ID207_02", resourceCulture);
            }
        }
        
        public static string ID207_03 {
            get {
                return ResourceManager.GetString("ID207_03", resourceCulture);
            }
        }
        
        public static string ID208_00 {
            get {
                return ResourceManager.GetString("ID208_00", resourceCulture);
            }
        }
        
        public static string ID208_01 {
            get {
                return ResourceManager.GetString("ID208_01", resourceCulture);
            }
        }
        
        public static string ID208_02 {
            get {
                return ResourceManager.GetString("ID208_02", resourceCulture);
            }
        }
        
        public static string ID208_03 {
            get {
                return ResourceManager.GetString("ID208_03", resourceCulture);
            }
        }
        
        public static string ID208_04 {
            get {
                return ResourceManager.GetString("ID208_04", resourceCulture);
            }
        }
        
        public static string ID208_05 {
            get {
                return ResourceManager.GetString("ID208_05", resourceCulture);
            }
        }
        
        public static string ID208_06 {
            get {
                return ResourceManager.GetString("ID208_06", resourceCulture);
            }
        }
        
        public static string ID208_07 {
            get {
                return ResourceManager.GetString("ID208_07", resourceCulture);
            }
        }
        
        public static string ID208_08 {
            get {
                return ResourceManager.GetString("ID208_08", resourceCulture);
            }
        }
        
        public static string ID208_09 {
            get {
                return ResourceManager.GetString("ID208_09", resourceCulture);
            }
        }
        
        public static string ID209_00 {
            get {
                return ResourceManager.GetString("ID209_00", resourceCulture);
            }
        }
        
        public static string ID209_01 {
            get {
                return ResourceManager.GetString("ID209_01", resourceCulture);
            }
        }
        
        public static string ID209_02 {
            get {
                return ResourceManager.GetString("ID209_02", resourceCulture);
            }
        }
        
        public static string ID209_03 {
            get {
                return ResourceManager.GetString("ID209_03", resourceCulture);
            }
        }
        
        public static string ID209_04 {
            get {
                return ResourceManager.GetString("ID209_04", resourceCulture);
            }
        }
        
        public static string ID209_05 {
            get {
                return ResourceManager.GetString("ID209_05", resourceCulture);
            }
        }
        
        public static string ID209_06 {
            get {
                return ResourceManager.GetString("ID209_06", resourceCulture);
            }
        }
        
        public static string ID209_07 {
            get {
                return ResourceManager.GetString("ID209_07", resourceCulture);
            }
        }
        
        public static string ID209_08 {
            get {
                return ResourceManager.GetString("ID209_08", resourceCulture);
            }
        }
        
        public static string ID301_00 {
            get {
                return ResourceManager.GetString("ID301_00", resourceCulture);
            }
        }
        
        public static string ID301_01 {
            get {
                return ResourceManager.GetString("ID301_01", resourceCulture);
            }
        }
        
        public static string ID301_02 {
            get {
                return ResourceManager.GetString("ID301_02", resourceCulture);
            }
        }
        
        public static string ID301_03 {
            get {
                return ResourceManager.GetString("ID301_03", resourceCulture);
            }
        }
        
        public static string ID301_04 {
            get {
                return ResourceManager.GetString("ID301_04", resourceCulture);
            }
        }
        
        public static string ID301_05 {
            get {
                return ResourceManager.GetString("ID301_05", resourceCulture);
            }
        }
        
        public static string ID301_06 {
            get {
                return ResourceManager.GetString("ID301_06", resourceCulture);
            }
        }
        
        public static string ID301_07 {
            get {
                return ResourceManager.GetString("ID301_07", resourceCulture);
            }
        }
        
        public static string ID301_08 {
            get {
                return ResourceManager.GetString("ID301_08", resourceCulture);
            }
        }
        
        public static string ID301_09 {
            get {
                return ResourceManager.GetString("ID301_09", resourceCulture);
            }
        }
        
        public static string ID301_10 {
            get {
                return ResourceManager.GetString("ID301_10", resourceCulture);
            }
        }
        
        public static string ID301_11 {
            get {
                return ResourceManager.GetString("ID301_11", resourceCulture);
            }
        }
        
        public static string ID301_12 {
            get {
                return ResourceManager.GetString("ID301_12", resourceCulture);
            }
        }
        
        public static string ID301_13 {
            get {
                return ResourceManager.GetString("ID301_13", resourceCulture);
            }
        }
        
        public static string ID301_14 {
            get {
                return ResourceManager.GetString("ID301_14", resourceCulture);
            }
        }
        
        public static string ID301_15 {
            get {
                return ResourceManager.GetString("ID301_15", resourceCulture);
            }
        }
        
        public static string ID302_00 {
            get {
                return ResourceManager.GetString("ID302_00", resourceCulture);
            }
        }
        
        public static string ID302_01 {
            get {
                return ResourceManager.GetString("ID302_01", resourceCulture);
            }
        }
        
        public static string ID303_00 {
            get {
                return ResourceManager.GetString("ID303_00", resourceCulture);
            }
        }
        
        public static string ID303_01 {
            get {
                return ResourceManager.GetString("ID303_01", resourceCulture);
            }
        }
        
        public static string ID303_02 {
            get {
                return ResourceManager.GetString("ID303_02", resourceCulture);
            }
        }
        
        public static string ID303_03 {
            get {
                return ResourceManager.GetString("ID303_03", resourceCulture);
            }
        }
        
        public static string ID303_04 {
            get {
                return ResourceManager.GetString("ID303_04", resourceCulture);
            }
        }
        
        public static string ID303_05 {
            get {
                return ResourceManager.GetString("ID303_05", resourceCulture);
            }
        }
        
        public static string ID303_06 {
            get {
                return ResourceManager.GetString("ID303_06", resourceCulture);
            }
        }
        
        public static string ID303_07_0 {
            get {
                return ResourceManager.GetString("ID303_07_0", resourceCulture);
            }
        }
        
        public static string ID303_07_1 {
            get {
                return ResourceManager.GetString("ID303_07_1", resourceCulture);
            }
        }
        
        public static string ID303_07_15 {
            get {
                return ResourceManager.GetString("ID303_07_15", resourceCulture);
            }
        }
        
        public static string ID303_07_9 {
            get {
                return ResourceManager.GetString("ID303_07_9", resourceCulture);
            }
        }
        
        public static string ID303_08 {
            get {
                return ResourceManager.GetString("ID303_08", resourceCulture);
            }
        }
        
        public static string ID303_09 {
            get {
                return ResourceManager.GetString("ID303_09", resourceCulture);
            }
        }
        
        public static string ID303_10 {
            get {
                return ResourceManager.GetString("ID303_10", resourceCulture);
            }
        }
        
        public static string ID303_11 {
            get {
                return ResourceManager.GetString("ID303_11", resourceCulture);
            }
        }
        
        public static string ID304_00 {
            get {
                return ResourceManager.GetString("ID304_00", resourceCulture);
            }
        }
        
        public static string ID304_01 {
            get {
                return ResourceManager.GetString("ID304_01", resourceCulture);
            }
        }
        
        public static string ID304_02 {
            get {
                return ResourceManager.GetString("ID304_02", resourceCulture);
            }
        }
        
        public static string ID304_03 {
            get {
                return ResourceManager.GetString("ID304_03", resourceCulture);
            }
        }
        
        public static string ID304_04 {
            get {
                return ResourceManager.GetString("ID304_04", resourceCulture);
            }
        }
        
        public static string ID304_05 {
            get {
                return ResourceManager.GetString("ID304_05", resourceCulture);
            }
        }
        
        public static string ID304_06 {
            get {
                return ResourceManager.GetString("ID304_06", resourceCulture);
            }
        }
        
        public static string ID304_07 {
            get {
                return ResourceManager.GetString("ID304_07", resourceCulture);
            }
        }
        
        public static string ID304_08 {
            get {
                return ResourceManager.GetString("ID304_08", resourceCulture);
            }
        }
        
        public static string ID304_09 {
            get {
                return ResourceManager.GetString("ID304_09", resourceCulture);
            }
        }
        
        public static string ID304_10 {
            get {
                return ResourceManager.GetString("ID304_10", resourceCulture);
            }
        }
        
        public static string ID304_11 {
            get {
                return ResourceManager.GetString("ID304_11", resourceCulture);
            }
        }
        
        public static string ID304_12 {
            get {
                return ResourceManager.GetString("ID304_12", resourceCulture);
            }
        }
        
        public static string ID304_13 {
            get {
                return ResourceManager.GetString("ID304_13", resourceCulture);
            }
        }
        
        public static string ID304_14 {
            get {
                return ResourceManager.GetString("ID304_14", resourceCulture);
            }
        }
        
        public static string ID304_15 {
            get {
                return ResourceManager.GetString("ID304_15", resourceCulture);
            }
        }
        
        public static string ID304_16 {
            get {
                return ResourceManager.GetString("ID304_16", resourceCulture);
            }
        }
        
        public static string ID304_17 {
            get {
                return ResourceManager.GetString("ID304_17", resourceCulture);
            }
        }
        
        public static string ID304_18 {
            get {
                return ResourceManager.GetString("ID304_18", resourceCulture);
            }
        }
        
        public static string ID305_00 {
            get {
                return ResourceManager.GetString("ID305_00", resourceCulture);
            }
        }
        
        public static string ID305_01 {
            get {
                return ResourceManager.GetString("ID305_01", resourceCulture);
            }
        }
        
        public static string ID305_02 {
            get {
                return ResourceManager.GetString("ID305_02", resourceCulture);
            }
        }
        
        public static string ID306_00 {
            get {
                return ResourceManager.GetString("ID306_00", resourceCulture);
            }
        }
        
        public static string ID306_01 {
            get {
                return ResourceManager.GetString("ID306_01", resourceCulture);
            }
        }
        
        public static string ID307_01 {
            get {
                return ResourceManager.GetString("ID307_01", resourceCulture);
            }
        }
        
        public static string ID308_00 {
            get {
                return ResourceManager.GetString("ID308_00", resourceCulture);
            }
        }
        
        public static string ID308_01 {
            get {
                return ResourceManager.GetString("ID308_01", resourceCulture);
            }
        }
        
        public static string ID308_02 {
            get {
                return ResourceManager.GetString("ID308_02", resourceCulture);
            }
        }
        
        public static string ID308_03 {
            get {
                return ResourceManager.GetString("ID308_03", resourceCulture);
            }
        }
        
        public static string ID308_04 {
            get {
                return ResourceManager.GetString("ID308_04", resourceCulture);
            }
        }
        
        public static string ID308_05 {
            get {
                return ResourceManager.GetString("ID308_05", resourceCulture);
            }
        }
        
        public static string ID308_06 {
            get {
                return ResourceManager.GetString("ID308_06", resourceCulture);
            }
        }
        
        public static string ID308_07 {
            get {
                return ResourceManager.GetString("ID308_07", resourceCulture);
            }
        }
        
        public static string ID308_08_0 {
            get {
                return ResourceManager.GetString("ID308_08_0", resourceCulture);
            }
        }
        
        public static string ID308_08_1 {
            get {
                return ResourceManager.GetString("ID308_08_1", resourceCulture);
            }
        }
        
        public static string ID308_08_2 {
            get {
                return ResourceManager.GetString("ID308_08_2", resourceCulture);
            }
        }
        
        public static string ID308_08_3 {
            get {
                return ResourceManager.GetString("ID308_08_3", resourceCulture);
            }
        }
        
        public static string ID308_08_4 {
            get {
                return ResourceManager.GetString("ID308_08_4", resourceCulture);
            }
        }
    }
}
