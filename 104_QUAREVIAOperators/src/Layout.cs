/*
 * Places the parameters of one StudyDefinition in a row and column grid and groups them under
 * named more entries, which are found or created in the study's Parameters.
 */
using System;

namespace QUAREVIA.Operators
{
    public sealed class Layout
    {
        private readonly StudyDefinition _studyDefinition;

        internal Layout(StudyDefinition studyDefinition)
        {
            _studyDefinition = studyDefinition;
        }

        public StudyParamDefinition this[string more, string row, string column]
        {
            set
            {
                // Runs first, so a null value or an empty column throws before any more entry is
                // created.
                this[row, column] = value;

                if (String.IsNullOrEmpty(more))
                    return;

                // The lookup matches the name only among StudyMoreParamDef entries, so an ordinary
                // parameter with the same name is not reused.
                var moreDef = (StudyMoreParamDef)FindMore(more);
                if (moreDef == null)
                {
                    moreDef = new StudyMoreParamDef(more)
                    {
                        AffectsDisplayOnly  = true,
                        Value               = ">>>",
                        MoreLevel           = findFreeMoreLevel()
                    };
                    _studyDefinition.Parameters.Add(moreDef);
                }

                // The entry stays display-only only while every parameter assigned to it is
                // display-only; one non-display parameter clears the flag, and later assignments
                // cannot set it again.
                moreDef.AffectsDisplayOnly = moreDef.AffectsDisplayOnly && value.AffectsDisplayOnly;
                value.Level = moreDef.MoreLevel;
            }
        }

        public StudyParamDefinition this[string row, string column]
        {
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                if (String.IsNullOrEmpty(column))
                    throw new ArgumentNullException("column");
                value.Row       = row;
                value.Column    = column;
            }
        }

        public StudyParamDefinition FindMore(string moreName)
        {
            return _studyDefinition.Parameters.Find(param => 
                param.Name == moreName && param is StudyMoreParamDef);
        }
        
        /// <summary>
        /// Scans upward from 1; with levels 1 and 3 taken, it returns 2.
        /// </summary>
        private int findFreeMoreLevel()
        {
            int moreLevel = 1;
            while (_studyDefinition.Parameters.Exists(param => param is StudyMoreParamDef && 
                ((StudyMoreParamDef)param).MoreLevel == moreLevel))
                ++moreLevel;
            return moreLevel;
        }
    }
}
