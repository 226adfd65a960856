/*
 * A labelled drop-down for choosing one entity out of a list. Initialize fills the combo box with
 * a "Keine Auswahl" entry followed by the entities and preselects the one whose Id matches. It
 * keeps ignoreEvent set while refilling, so the refill does not raise EntitySelected. After that,
 * each user change updates SelectedItem and raises EntitySelected, with null when the placeholder
 * is picked.
 */
namespace valreza.LearningTool.UI.CI.Regexes
{
  using valreza.CaptureThis.Common.Presentation;
  using valreza.Learning.Domain;
  using valreza.Learning.Domain.Entities;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows.Forms;

  public class EntityBaseControl : ControlBase
  {
    private IEntityBase selectedItem = null;
    private ComboBox cbEntity;
    private Label lblEntityName;
    private string name = "Kein Name definiert";
    /// <summary>
    /// Starts true, so selection changes before the first Initialize raise no event.
    /// </summary>
    private bool ignoreEvent = true;

    public EntityBaseControl()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Exposes the caption in the designer's property grid. The getter returns the default text
    /// until a value is assigned.
    /// </summary>
    [Browsable(true)]
    public string LabelText
    {
      get
      {
        return this.name;
      }
      set
      {
        this.lblEntityName.Text = value;
        this.name = value;
      }
    }

    public void Initialize<T>(List<T> entities, int selectedId)
    {
      this.ignoreEvent = true;
      this.cbEntity.Items.Clear();
      this.cbEntity.Items.Add("Keine Auswahl");
      this.selectedItem = null;
      if (entities != null)
      {
        foreach (T entity in entities)
        {
          IEntityBase entityBase = entity as IEntityBase;
          if (entityBase != null)
          {
            // Entities not implementing IEntityBase are skipped, and with duplicate Ids the last
            // match wins. Example: Ids 3 and 5 with selectedId 5 give [placeholder, 3, 5] and
            // select index 2, while selectedId 9 falls back to index 0.
            if (entityBase.Id == selectedId)
            {
              this.selectedItem = entity as IEntityBase;
            }
            this.cbEntity.Items.Add(entity);
          }
        }
      }

      this.cbEntity.SelectedItem = this.selectedItem;

      if (this.selectedItem == null)
      {
        this.cbEntity.SelectedIndex = 0;
      }

      this.ignoreEvent = false;
    }

    private void cbEntity_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.ignoreEvent)
        return;

      // The placeholder string, and any item not derived from EntityBase, casts to null. This
      // clears the selection, and the null is passed on in the event.
      EntityBase item = this.cbEntity.SelectedItem as EntityBase;
      this.selectedItem = item;
      this.OnEntitySelected(item);
    }

    private void OnEntitySelected(EntityBase entity)
    {
      if (this.EntitySelected != null)
      {
        this.EntitySelected(this, new EntitySelectedEventArgs(entity));
      }
    }

    public IEntityBase SelectedItem
    {
      get
      {
        return this.selectedItem;
      }
      set
      {
        // Only updates the field. The combo box keeps its current selection.
        this.selectedItem = value;
      }
    }

    public event EntitySelectedEventHandler EntitySelected;

    #region Vom Windows Form-Designer generierter Code
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.cbEntity = new System.Windows.Forms.ComboBox();
      this.lblEntityName = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // cbEntity
      // 
      this.cbEntity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbEntity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbEntity.FormattingEnabled = true;
      this.cbEntity.Location = new System.Drawing.Point(3, 19);
      this.cbEntity.Name = "cbEntity";
      this.cbEntity.Size = new System.Drawing.Size(184, 21);
      this.cbEntity.TabIndex = 18;
      this.cbEntity.SelectedIndexChanged += new System.EventHandler(this.cbEntity_SelectedIndexChanged);
      // 
      // lblEntityName
      // 
      this.lblEntityName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lblEntityName.Location = new System.Drawing.Point(0, 3);
      this.lblEntityName.Name = "lblEntityName";
      this.lblEntityName.Size = new System.Drawing.Size(187, 13);
      this.lblEntityName.TabIndex = 19;
      this.lblEntityName.Text = "EntityName";
      // 
      // EntityBaseControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.cbEntity);
      this.Controls.Add(this.lblEntityName);
      this.Name = "EntityBaseControl";
      this.Size = new System.Drawing.Size(191, 44);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
