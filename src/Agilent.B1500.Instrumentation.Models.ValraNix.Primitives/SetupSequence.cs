using System;
using System.Collections;
using Oopl = Agilent.B1500.ObjectModels;
using InterOp = Agilent.B1500.InterOpModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// <see cref="Setup"/>の順序付きコレクションのテンプレートを定義します。
	/// </summary>
	public abstract class SetupSequence : InterOp.AutoMarshalByRefObject, ICloneable
	{
		/// <summary>
		/// 内部的に <see cref="Setup"/> の連なりを保持します。
		/// </summary>
		private ArrayList setups;
		private ISetupContext context;

		public abstract object Clone();

		#region Instance initializer

		/// <summary>
		/// 空のコレクションを作成します。
		/// <see cref="Add(Setup)"/> を参照。
		/// </summary>
		protected SetupSequence()
		{
			setups = new ArrayList();
			context = new NullSetupContext();
		}

		/// <summary>
		/// 指定した <see cref="Setup"/>の配列が表現するコレクションを生成します。
		/// </summary>
		/// <param name="setups">
		/// コレクションの要素にする配列を指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="setups"/> が <c>null</c> 参照の場合。
		/// </exception>
		/// <seealso cref="Add(Setup)"/>
		/// <seealso cref="AddRange(Setup[])"/>
		protected SetupSequence(Setup[] setups)
		{
			this.setups = new ArrayList(setups);
			this.context = new NullSetupContext();
		}

		/// <summary>
		/// 指定したコレクションの複製を初期値にする場合に使用します。
		/// </summary>
		/// <param name="x">
		/// 複製元のコレクションを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="x"/> が <c>null</c> の場合。
		/// </exception>
		/// <seealso cref="Clone"/>
		protected SetupSequence(SetupSequence x)
		{
			setups = new ArrayList(x.CloneSetups());
			context = x.context;
		}

		#endregion

		#region Instance Properties

		/// <summary>
		/// 現在のコレクションに格納された要素数を取得します。
		/// </summary>
		public int Count { get { return setups.Count; } }

		protected ISetupContext Context { get { return context; } }

		/// <summary>
		/// 添え字演算子を使って、コレクションの要素実体を参照します。
		/// </summary>
		public Setup this[int index] { get { return (Setup)setups[index]; } }

		#endregion

		#region Instance methods

		public void Preset(ISetupContext context)
		{
			this.context = Verify.NotNull(context);
			foreach (Setup setup in setups)
			{ setup.Preset(this.context); }
		}

		/// <summary>
		/// 指定したセットアップを保持していれば、そのインデックスを取得します。
		/// </summary>
		/// <param name="setup">
		/// 探すセットアップを指定します。
		/// </param>
		/// <returns>
		/// 指定したセットアップが見つかったときはそのインデックスを、
		/// それ以外は <c>-1</c> を返します。
		/// </returns>
		public int IndexOf(Setup setup) { return setups.IndexOf(setup); }

		/// <summary>
		/// 指定した述語に合致するセットアップを保持していれば、そのインデックスを取得します。
		/// </summary>
		/// <param name="predicate">
		/// 判定に用いる述語を指定します。
		/// </param>
		/// <returns>
		/// 合致するセットアップが見つかったときは最初のインデックスを、
		/// それ以外は <c>-1</c> を返します。
		/// </returns>
		public int IndexOf(IPredicate predicate)
		{
			Throw.ForNull(predicate);
			for (int cnt = 0; cnt < setups.Count; cnt++)
			{
				if (predicate.Test((Setup)setups[cnt])) { return cnt; }
			}
			return -1;
		}

		/// <summary>
		/// コレクションをソートする場合に使用します。
		/// </summary>
		/// <param name="comparer">
		/// 比較要素を取得するコンペアラを渡します。
		/// </param>
		public void Sort(IComparer comparer) { setups.Sort(comparer); }

		/// <summary>
		/// 指定したセットアップと一致するセットアップをコレクションから検索し、
		/// 見つけたら指定した分だけシフトします。
		/// 移動先のインデックスはコレクションの範囲内で循環します。
		/// </summary>
		/// <param name="setup">
		/// シフトしたいセットアップを指定します。
		/// </param>
		/// <param name="step">
		/// シフト量を指定します。
		/// </param>
		/// <returns>
		/// 移動後のインデックスを返します。
		/// </returns>
		/// <exception cref="ArgumentException">
		/// <paramref name="setup"/>で指定したセットアップが見つからなかった場合。
		/// </exception>
		public int Move(Setup setup, int step)
		{
			int index = setups.IndexOf(setup);
			if (index < 0) { throw new ArgumentException(); }
			int to = CirculateIndex(index + step);
			object item = setups[index];
			setups.RemoveAt(index);
			setups.Insert(to, item);
			return to;
		}

		/// <summary>
		/// 指定した<paramref name="from"/>にある要素を<paramref name="to"/>に移動させます。
		/// </summary>
		/// <param name="from">移動元のインデックス</param>
		/// <param name="to">移動させたい先のインデックス</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="from"/>か<paramref name="to"/>、もしくは両方が
		/// 0 未満 または <see cref="Count"/>以上の場合。</exception>
		/// <seealso cref="Move(Setup, int)"/>
		public void Move(int from, int to)
		{
			if (from < 0 || from >= setups.Count ||
				to < 0 || to >= setups.Count)
			{ throw new ArgumentOutOfRangeException(); }
			object item = setups[from];
			setups.RemoveAt(from);
			setups.Insert(to, item);
		}

		/// <summary>
		/// 指定したセットアップとを参照が同じセットアップをコレクションから
		/// 取り除きます。
		/// </summary>
		/// <param name="setup">
		/// 取り除く元になるセットアップを指定します。
		/// </param>
		public void Remove(Setup setup) { setups.Remove(setup); }

		/// <summary>
		/// 指定したインデックスに位置するアイテムを取り除きます。
		/// </summary>
		/// <param name="index">
		/// 取り除く元になるインデックスを指定します。
		/// <seealso cref="Add(Setup)"/>
		/// <seealso cref="AddRange(Setup[])"/>
		/// <seealso cref="Remove(Setup)"/>
		/// </param>
		public void RemoveAt(int index) { setups.RemoveAt(index); }

		/// <summary>
		/// 指定したインデックスを起点として長さ分だけ取り除きます。
		/// </summary>
		/// <param name="index">
		/// 取り除く範囲の起点になるインデックスを指定します。
		/// <seealso cref="Add(Setup)"/>
		/// <seealso cref="AddRange(Setup[])"/>
		/// <seealso cref="Remove(Setup)"/>
		/// </param>
		/// <param name="count">
		/// インデックスを起点に削除する要素数を指定します。
		/// </param>
		public void RemoveRange(int index, int count)
		{ setups.RemoveRange(index, count); }

		/// <summary>
		/// コレクション要素をすべて取り除きます。
		/// </summary>
		public void Clear() { setups.Clear(); }
		#endregion

		/// <summary>
		/// 指定した <see cref="Setup"/> を指定したインデックスに追加します。
		/// </summary>
		/// <param name="index">
		/// 追加するインデックスを指定します。
		/// </param>
		/// <param name="setup">
		/// 追加するセットアップを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="setup"/> が <c>null</c> の場合。
		/// </exception>
		protected void Insert(int index, Setup setup)
		{
			Throw.ForNull(setup);
			setups.Insert(index, setup);
		}

		/// <summary>
		/// 指定した <see cref="Setup"/> を追加します。
		/// </summary>
		/// <param name="setup">
		/// 追加するセットアップを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="setup"/> が <c>null</c> の場合。
		/// </exception>
		protected void Add(Setup setup)
		{
			Throw.ForNull(setup);
			setups.Add(setup);
		}

		protected void AddRange(Setup[] array)
		{
			Throw.ForNullItem(array);
			setups.AddRange(array);
		}
		/// <summary>
		/// <see cref="SetupSequence"/>の保持するセットアップの配列を外部に提示します。
		/// </summary>
		/// <param name="type">
		/// 配列の要素型を指定します。
		/// </param>
		/// <remarks>
		/// 返ってくるオブジェクトは <see cref="Setup"/> 要素を持った配列のインスタンスです。
		/// 参照が表現するデータは、コレクションとは独立しています。
		/// </remarks>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="type"/> が <c>null</c> の場合。
		/// </exception>
		/// <exception cref="InvalidCastException">
		/// コレクションが持つ要素が指定した型でない場合。
		/// </exception>
		protected Array ToArray(Type type) { return setups.ToArray(type); }

		/// <summary>
		/// 保持している要素の複製を返します。
		/// </summary>
		/// <returns></returns>
		private Setup[] CloneSetups()
		{
			Setup[] copy = new Setup[setups.Count];
			for (int cnt = 0; cnt < copy.Length; cnt++)
			{
				copy[cnt] = (Setup)(setups[cnt] as Setup).Clone();
			}
			return copy;
		}
		private int CirculateIndex(int index)
		{
			index %= setups.Count;
			return (index < 0) ? (setups.Count + index) : index;
		}

		public interface IPredicate { bool Test(Setup x); }

	}
}
