/*
 * Defines a base component that lets the user add a single optional text input named "Name" as its
 * last input, or remove it. The flag HasNameParameter records whether that input exists; it is
 * written to and read back from the saved document. Grasshopper's variable-parameter calls
 * (CanInsert/Create, CanRemove/Destroy) keep the flag in step with the input list. Subclasses call
 * SetName while solving to copy the supplied name onto a DataWrapper.
 */
using System;
using System.Linq;

using Rhino;

//Grasshopper
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Rhino.Runtime;
using Grasshopper.Kernel.Types;
using System.Windows.Forms;
using System.Security.Cryptography;
using GH_IO.Serialization;
using Grasshopper.Kernel.Parameters;
namespace MetaHopper
{
	public abstract class InputNameComponent : GH_Component, IGH_VariableParameterComponent
	{
		public InputNameComponent(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
		{
			HasNameParameter = false;
		}

		public bool HasNameParameter { get; set; }

		public bool CanInsertParameter(GH_ParameterSide side, int index)
		{
			// Insertion is offered only on the input side, only at the position after the last
			// input, and only while no name input exists yet.
			return side == GH_ParameterSide.Input && !HasNameParameter && (index == Params.Input.Count);
		}

		public bool CanRemoveParameter(GH_ParameterSide side, int index)
		{
			// Removal is offered only for the last input, and only while the name input exists, so
			// fixed inputs can never be removed.
			return side == GH_ParameterSide.Input && HasNameParameter && (index == Params.Input.Count - 1);
		}

		public IGH_Param CreateParameter(GH_ParameterSide side, int index)
		{
			// The flag is set here because Grasshopper inserts whatever this method returns.
			HasNameParameter = true;

			var nameParam = new Param_String()
			{
				Name = "Name",
				NickName = "N",
				Access = GH_ParamAccess.item,
				Description = "A name for the wrapped data",
				Optional = true,
			};

			return nameParam;
		}

		public bool DestroyParameter(GH_ParameterSide side, int index)
		{
			HasNameParameter = false;
			return true;
		}

		public void SetName(DataWrapper dw, IGH_DataAccess DA)
		{
			if(!HasNameParameter)
				return;

			var name = "";

			// The lookup is by the Name "Name" given in CreateParameter. If no data arrives,
			// dw.Name is left unchanged.
			if(DA.GetData("Name", ref name))
			{
				dw.Name = name;
			}
		}

		public override bool Read(GH_IReader reader)
		{
			base.Read(reader);

			bool hasparam = false;

			// A file without this key keeps the value set in the constructor. Read reports success
			// regardless of what base.Read returned.
			if(reader.TryGetBoolean("HasNameParameter", ref hasparam))
				HasNameParameter = hasparam;

			return true;
		}

		public override bool Write(GH_IWriter writer)
		{
			writer.SetBoolean("HasNameParameter", HasNameParameter);
			return base.Write(writer);
		}

		public void VariableParameterMaintenance(){}
	}
}
