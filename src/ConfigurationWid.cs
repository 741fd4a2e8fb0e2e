/*
 * Two small data holders: MachineInfo keeps a Guid, exposed through an editor attribute, and
 * TextMessage carries one text string.
 */
using System;
internal sealed class MachineInfo : AttributeDescriber {
	private Guid machineId = Guid.Empty;
	public MachineInfo() {
	}
	[GuidPropertyEditor("MachineId", null)]
	public Guid MachineId {
		get => machineId;
		set => machineId = value;
	}
}
internal sealed class TextMessage : ObjectBase {
	public string Text;
	public TextMessage(string msg) {
		Text = msg;
	}
}
