using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Busbar_2025.Commands
{
    public static class CommonParameters
    {
        public static readonly BuiltInParameter InstanceMarkId = BuiltInParameter.ALL_MODEL_MARK;
        public static readonly string InstanceMark = LabelUtils.GetLabelFor(InstanceMarkId);

        public static readonly BuiltInParameter CommentsId = BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS;
        public static readonly string Comments = LabelUtils.GetLabelFor(CommentsId);

        public static readonly BuiltInParameter TypeNameId = BuiltInParameter.SYMBOL_NAME_PARAM;
        public static readonly string TypeName = LabelUtils.GetLabelFor(TypeNameId);

        public static readonly BuiltInParameter FamilyNameId = BuiltInParameter.ELEM_FAMILY_PARAM;
        public static readonly string FamilyName = LabelUtils.GetLabelFor(FamilyNameId);

        public static readonly BuiltInParameter WidthId = BuiltInParameter.GENERIC_WIDTH;
        public static readonly string Width = LabelUtils.GetLabelFor(WidthId);

        public static readonly BuiltInParameter HeightId = BuiltInParameter.GENERIC_HEIGHT;
        public static readonly string Height = LabelUtils.GetLabelFor(HeightId);

        public static readonly BuiltInParameter LengthId = BuiltInParameter.CURVE_ELEM_LENGTH;
        public static readonly string Length = LabelUtils.GetLabelFor(LengthId);

        public static readonly BuiltInParameter LevelId = BuiltInParameter.FAMILY_LEVEL_PARAM;
        public static readonly string Level = LabelUtils.GetLabelFor(LevelId);

        public static readonly BuiltInParameter RefLevelId = BuiltInParameter.STAIRS_ATTR_BASE_LEVEL_PARAM;
        public static readonly string RefLevel = LabelUtils.GetLabelFor(RefLevelId);

        public static readonly BuiltInParameter SizeId = BuiltInParameter.RBS_CONNECTOR_DIAMETER_PARAM;
        public static readonly string Size = LabelUtils.GetLabelFor(SizeId);
    }

}
