/*
 * An "add" tile with no device: CommonWording supplies the label and button texts, and the button
 * raises TileItem's item-selected event, which fires only while the pointer is over the tile.
 */
using System;
using System.Windows.Forms;

using Oblenia.Wording;

namespace ZALRIRO.UI
{
  public partial class TileDeviceShortNew : TileDevice
  {
    public bool IsUseThisDeviceButtonVisible
    {
      get    { return _btnUse.Visible; }
      set    { _btnUse.Visible = value; }
    }

    public TileDeviceShortNew():
      base()
    {
      InitializeComponent();

      _lb.Text = CommonWording.UI_F_PROFILES_ADD;
      _btnUse.Text = CommonWording.UI_F_PROFILES_ADDNEW;
    }

    private void _btnUse_Click(object sender, EventArgs e)
    {
      this.RiseItemSelected();
    }
  }
}
