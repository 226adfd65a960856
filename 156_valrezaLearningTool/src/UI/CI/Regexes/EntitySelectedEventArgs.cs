/*
 * Carries the entity chosen in EntityBaseControl's combo box to EntitySelected subscribers. The
 * entity is null when the placeholder entry is picked.
 */
namespace valreza.LearningTool.UI.CI.Regexes { 
  using valreza.Learning.Domain;
  using valreza.Learning.Domain.Entities;
  using System;


  public class EntitySelectedEventArgs : EventArgs
  {
    private EntityBase entityBase;

    public EntityBase EntityBase
    {
      get { return entityBase; }
      set { entityBase = value; }
    }

    public EntitySelectedEventArgs(EntityBase entityBase)
    {
      this.entityBase = entityBase;
    }
  }
}
