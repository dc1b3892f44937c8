namespace QUAREVIA.Operators.Primitives
{
}
