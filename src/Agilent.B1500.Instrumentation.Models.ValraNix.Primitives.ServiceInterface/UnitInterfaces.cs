namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface
{
	public interface IMainFrame
	{
	}

	public interface ISmu
	{
	}

	public interface ISpgu
	{
	}

	public interface IHpSmu
	{
	}

	public interface IMpSmu
	{
	}

	public interface IHrSmu
	{
	}

	public interface IVsuSmu
	{
	}

	public interface IVmuSmu
	{
	}

	public interface IGnduSmu
	{
	}

	public interface IHvSpgu
	{
	}

	public interface IHpSmuCollection
	{
		IHpSmu this[int index] { get; }
	}

	public interface IMpSmuCollection
	{
		IMpSmu this[int index] { get; }
	}

	public interface IHrSmuCollection
	{
		IHrSmu this[int index] { get; }
	}

	public interface IVsuSmuCollection
	{
		IVsuSmu this[int index] { get; }
	}

	public interface IVmuSmuCollection
	{
		IVmuSmu this[int index] { get; }
	}

	public interface IGnduSmuCollection
	{
		IGnduSmu this[int index] { get; }
	}

	public interface IHvSpguCollection
	{
		IHvSpgu this[int index] { get; }
	}
}
