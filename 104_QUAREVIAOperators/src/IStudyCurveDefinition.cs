/*
 * Styling contract for one study curve, implemented by StudyCurveDefinition. Each Add method
 * creates or reuses a parameter and binds a curve property to that parameter's name, and each Set
 * method binds the same property to a fixed value instead. A property binds once per curve, so
 * using both forms for one property throws InvalidOperationException.
 */
using System.Collections.Generic;
using System.Drawing;

namespace QUAREVIA.Operators
{
    public interface IStudyCurveDefinition
    {
        StudyParamDefinition AddColorParameter(Color defaultColor, int index = 0);
        StudyParamDefinition AddWeightParameter(double defaultWeight = 0.7);
        StudyParamDefinition AddCurveTypeParameter(CurveType defaultType = CurveType.Line, IEnumerable<CurveType> otherTypes = null);
        StudyParamDefinition AddDisplayOffsetParameter();
        StudyParamDefinition AddShareScaleParameter(ShareScale defaultValue = ShareScale.Auto);
        StudyParamDefinition AddMarkItParameter();
        StudyParamDefinition AddDisplayOffsetParameter(StudyParamDefinition displayOffsetParameter);
        StudyParamDefinition AddShareScaleParameter(StudyParamDefinition shareScaleParameter);
        void SetCurveType(CurveType type);
        void SetColor(Color color, int index = 0);
        void SetWeight(double weight);
        void SetDisplayOffset(int offset);
        void SetShareScale(ShareScale sharescale);
        void AddOutputsSwitch(string parameterName, string switchOffValue);
    }
}
