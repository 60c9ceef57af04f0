/*
 * Holds a connection's name and data-provider identity, with attributes that tell a property
 * editor how to group, order and lock them; Clone returns a shallow copy.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Quasania.Core.ViewModels;

namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// A connection's options; a view model, so InstrumentParamWindow edits them.
    /// </summary>
    public class ConnectionOptionsBase : ViewModelBase, ICloneable
    {

        [Display(Name = "Name", GroupName = "Main", Order = 1)]
        public virtual string Name { get; set; }

        [Display(Name = "DataProvider", GroupName = "Main", Order = 0)]
        [ReadOnly(true)]
        public virtual string DataProvider { get; set; }

        [Browsable(false)]
        public virtual int DataProviderId { get; set; }

        public object Clone()
        {
            // MemberwiseClone copies every field value shallowly, so fields that subclasses add
            // are copied along with these.
            return this.MemberwiseClone();
        }
    }
}
