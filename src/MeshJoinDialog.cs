using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FCore.objects;

/// <summary>
/// Dialog of the join-support-mesh command: of the selected models the user picks the part; the
/// meshes of every other selected model become support parts of it and those models leave the
/// scene, all in one undoable step.
/// </summary>
internal sealed class MeshJoinDialog : Form
{
    private readonly List<RenderContext> models;
    private readonly ComboBox partBox;

    /// <summary>
    /// <paramref name="window"/> is the host window the command asked for; the dialog shows
    /// modally on its own.
    /// </summary>
    public MeshJoinDialog(object window, List<RenderContext> selectedModels)
    {
        models = selectedModels ?? new List<RenderContext>();
        Text = "Join support mesh";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = false;
        MaximizeBox = false;
        ShowInTaskbar = false;
        ClientSize = new Size(360, 110);

        Label label = new Label { Text = "Part that keeps the other meshes as supports:", AutoSize = true, Location = new Point(12, 12) };
        partBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 36), Width = 336 };
        foreach (RenderContext model in models)
        {
            partBox.Items.Add(model.Name ?? string.Empty);
        }
        if (partBox.Items.Count > 0)
        {
            partBox.SelectedIndex = 0;
        }
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 72), Width = 75 };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 72), Width = 75 };
        Controls.Add(label);
        Controls.Add(partBox);
        Controls.Add(ok);
        Controls.Add(cancel);
        AcceptButton = ok;
        CancelButton = cancel;
    }

    /// <summary>Shows the dialog; OK joins the meshes.</summary>
    public void __na237b08343d77cf55d1a1ba0()
    {
        if (ShowDialog() == DialogResult.OK)
        {
            Join();
        }
    }

    private void Join()
    {
        if (models.Count < 2 || partBox.SelectedIndex < 0)
        {
            return;
        }
        RenderContext part = models[partBox.SelectedIndex];
        SupportBatch batch = new SupportBatch();
        foreach (RenderContext other in models)
        {
            if (ReferenceEquals(other, part))
            {
                continue;
            }
            foreach (Mesh mesh in other.GetMeshes())
            {
                batch.Add(new ModelCommand(part, new SupportPart(part, mesh, other.Name)));
            }
            batch.Add(new FStlRegistration(other));
        }
        if (batch.HasAny())
        {
            AppSettings.UndoHistory.AddStep(batch, false);
        }
    }
}
