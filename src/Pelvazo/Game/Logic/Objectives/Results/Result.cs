/*
 * Record of one objective's outcome whose properties are set only in the constructor, with
 * optional named integer values and a readable ToString for logs.
 */
using System.Collections.Generic;

namespace Pelvazo.Game.Logic.Objectives.Results
{
	public class Result
	{
		public Result(string name, bool completed, bool failed, Dictionary<string, int> data = null)
		{
			this.Name = name;
			this.Completed = completed;
			this.Failed = failed;
			this.Data = data;
		}

		public string Name { get; private set; }

		public bool Completed { get; private set; }

		public bool Failed { get; private set; }

		public Dictionary<string, int> Data { get; private set; }

		/**
		 * Boring data formatting
		 */
		private string FormattedData()
		{
			// Null data prints as "None". Otherwise each pair becomes key='value' followed by a
			// space, so {score: 3} gives "score='3' " with a trailing space.
			if(this.Data == null){
				return "None";
			}
			string formatted = "{0}='{1}' ";
			string result = string.Empty;
			foreach(KeyValuePair<string, int> data in this.Data){
				result += string.Format(formatted, data.Key, data.Value);
			}
			return result;
		}

		public override string ToString ()
		{
			return string.Format ("[ObjectiveStruct: Name={0}, Completed={1}, Failed={2}, Data={3}]", this.Name, this.Completed, this.Failed, this.FormattedData());
		}
    }
}
