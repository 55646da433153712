/*
 * Stand-in for the node framework of the host node-graph editor (FVIL.Parser; not served by any
 * registry, and the editor is not rebuilt): a node with input and output ports, the virtual steps
 * that the editor calls, and saving of the node's public settings through ISerializable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FVIL.Forms;

namespace FVIL.Parser {
	public enum VisibleLevel {
		Hidden,
		Normal,
		Detail
	}

	/// <summary>A port of a node: its name, the type of data it takes, and the data.</summary>
	public class ParserProperty {
		public ParserProperty(string name, object data, Type type, bool option) {
			Name = name;
			Data = data;
			Type = type;
		}

		public string Name { get; private set; }

		public Type Type { get; private set; }

		public object Data { get; set; }
	}

	/// <summary>A node that the editor lets the user change through a dialog.</summary>
	public interface IParserNodePropertyDialog {
		Form Create(CFviImageView view, params object[] options);
	}

	[Serializable]
	public class ParserNodeUnit : ISerializable {
		public ParserNodeUnit() {
		}

		/// <summary>
		/// Restores a saved node: every value in the stream that names a public writable property
		/// of the node is set back, then Setup gives the node its ports.
		/// </summary>
		protected ParserNodeUnit(SerializationInfo info, StreamingContext context) {
			foreach (SerializationEntry entry in info) {
				PropertyInfo property = GetType().GetProperty(entry.Name);
				if (null != property && property.CanWrite) {
					property.SetValue(this, entry.Value, null);
				}
			}
			Setup();
		}

		public string Name { get; set; }

		[Browsable(false)]
		public string ImageKey { get; set; }

		[Browsable(false)]
		public List<ParserProperty> DataIn { get; } = new List<ParserProperty>();

		[Browsable(false)]
		public List<ParserProperty> DataOut { get; } = new List<ParserProperty>();

		/// <summary>Grows the list with empty ports, or drops ports from its end, to count ports.</summary>
		protected void Resize(List<ParserProperty> ports, int count) {
			if (ports.Count > count) {
				ports.RemoveRange(count, ports.Count - count);
			}
			while (ports.Count < count) {
				ports.Add(null);
			}
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue(nameof(Name), Name);
			info.AddValue(nameof(ImageKey), ImageKey);
		}

		/// <summary>Copies the public writable properties of a node of the same type into this one.</summary>
		public virtual object CopyFrom(object src) {
			if (null != src && src.GetType() == GetType()) {
				foreach (PropertyInfo property in GetType().GetProperties()) {
					if (property.CanWrite && property.CanRead) {
						property.SetValue(this, property.GetValue(src, null), null);
					}
				}
			}
			return this;
		}

		public virtual void Setup() {
		}

		public virtual void Dispose() {
		}

		public virtual void SetupOverlay(CFviImageView view) {
		}

		public virtual void DisposeOverlay(CFviImageView view) {
		}

		public virtual void Execute(object sender, EventArgs e) {
		}

		public virtual void Update(object sender, EventArgs e) {
		}

		public virtual void Prepare(object sender, EventArgs e) {
		}

		public virtual void Restore(object sender, EventArgs e) {
		}

		public virtual void Reset(object sender, EventArgs e) {
		}

		public virtual void Draw(CFviImageView view) {
		}

		/// <summary>The stand-in view has no overlays, so there is nothing to clear.</summary>
		public virtual void Clear(CFviImageView view) {
		}

		public virtual void ChangeVisibleLevel(VisibleLevel level) {
		}
	}
}
