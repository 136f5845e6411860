using System.Drawing;
using System.Windows.Forms;

namespace Patch
{
    /// <summary>
    /// The message Program shows when the subscription has expired and the patch is newer
    /// than what the subscription allows; the patch then stops.
    /// </summary>
    public class GenericMessage : Form
    {
        public GenericMessage()
        {
            Text = "Patch";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(380, 120);

            Label message = new Label
            {
                Name = "lblMessage",
                Text = "Your subscription has expired, so this patch can't be applied.",
                Location = new Point(12, 15),
                Size = new Size(356, 50)
            };
            Button ok = new Button
            {
                Name = "btnOK",
                Text = "OK",
                DialogResult = DialogResult.OK,
                Location = new Point(293, 80)
            };
            Controls.Add(message);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
