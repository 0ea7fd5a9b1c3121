using System;
using System.Globalization;
using System.Text;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public abstract class Command : ICommand, ICloneable
	{
		public abstract string ToCommandString();

		public string PeekMnemonic()
		{
			string text = ToCommandString();
			int space = text.IndexOf(' ');
			return space < 0 ? text : text.Substring(0, space);
		}

		public object Clone()
		{
			return this.MemberwiseClone();
		}

		// "KEY a,b,c": the parameters from the first NaN (an unset optional one) on are left out.
		protected static string Compose(string keyword, params double[] parameters)
		{
			StringBuilder text = new StringBuilder(keyword);
			for (int i = 0; i < parameters.Length && !double.IsNaN(parameters[i]); i++)
			{
				text.Append(i == 0 ? ' ' : ',');
				text.Append(parameters[i].ToString("G10", CultureInfo.InvariantCulture));
			}
			return text.ToString();
		}

		protected static double[] Append(ChannelCollection channels, params double[] leading)
		{
			double[] parameters = new double[leading.Length + channels.Count];
			leading.CopyTo(parameters, 0);
			for (int i = 0; i < channels.Count; i++)
			{
				parameters[leading.Length + i] = channels[i].Number;
			}
			return parameters;
		}
	}
}
