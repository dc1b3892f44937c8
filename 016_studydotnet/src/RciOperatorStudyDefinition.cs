/*
 * Describes the RCI study for the host: a separate-pane chart with one output computed by the
 * RciOp operator from an Input series and a Period parameter. A single curve exposes color,
 * weight, style, scale sharing, mark and offset settings in the Display layout.
 */
using System.Drawing;

namespace studydotnet
{
	using QUAREVIA;
	using QUAREVIA.Operators;


	public class RciStudy: IStudyDefinitionFactory
	{
		public  StudyDefinition Create ()
		{
			StudyDefinition studyDefinition =
			studyDefinition = StudyDefinition.CreateStudyDefinition ("Rank Correlation Index", "RCI", "Basic Studies");
			studyDefinition.Overlayed = false;
			studyDefinition.Id = new System.Guid ("2153668F-6EF5-41A4-9887-673A4D16AB1B");
			studyDefinition.Enablement = new StudyDefinition.StudyEnablement (36, 38);
			studyDefinition.HelpIndex = (int) StudyHelpIndices.Rci;
			// The output expression feeds the Input series and the Period parameter into RciOp,
			// the operator named in RciOperator's attribute.
			StudyOutputDefinition outputDefinition = studyDefinition.Outputs.Add ("RCI",
				"OverrideScale (RciOp (Input, Period), curve1)");
			outputDefinition.Id = new System.Guid ("C8FD037C-029C-4416-9081-3C87B0BCA9EE");
			IStudyCurveDefinition septimaSkewCurveDef = studyDefinition.Curves.Add ("RCI", outputDefinition);
			StudyParamDefinition CurveColorParam =
				septimaSkewCurveDef.AddColorParameter (Color.Blue, 0);
			studyDefinition.Layout["Display", "", "Color"] = CurveColorParam;
			studyDefinition.Layout["Display", "", "Weight"] = septimaSkewCurveDef.AddWeightParameter (0.7);
			studyDefinition.Layout["Display", "", "Display"] =
				septimaSkewCurveDef.AddCurveTypeParameter (CurveType.Thick);
			studyDefinition.Layout["Display", "", "ShareScale"] =
				septimaSkewCurveDef.AddShareScaleParameter (ShareScale.Separate);
			
			// When the Display section has a more-parameters entry, its background color follows
			// the curve color.
			if(studyDefinition.Layout.FindMore ("Display") is StudyMoreParamDef moreParam)
				moreParam.TakeBackColorFrom ((StudyColorParamDef)CurveColorParam);

			studyDefinition.Layout["", "MarkIt"] = septimaSkewCurveDef.AddMarkItParameter ();
			studyDefinition.Layout["", "Offset"] = septimaSkewCurveDef.AddDisplayOffsetParameter ();

			// The default of 10 and minimum of 2 match the operator, whose Initialize rejects
			// periods below 2.
			studyDefinition.Parameters.AddInt ("Period", 10, 2, 1000);
			StudyInputDefinition inputDefinition = studyDefinition.Inputs.Add ("Input");
			// The price input defaults to closing prices.
			studyDefinition.Layout["", "Price"] = studyDefinition.Parameters.AddInput (inputDefinition, "Close");
			return studyDefinition;
		}
	}

	enum StudyHelpIndices
	{
		Rci = 1,
	}
}
