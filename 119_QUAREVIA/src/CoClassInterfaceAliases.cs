// Twelve coclass interfaces are spelled two ways in the files: with the maker's prefix in some
// places and with the product's prefix in others, for one and the same COM type (a class lists
// one spelling while the interface it implements returns the other, and a sink helper receives
// one while its interface and delegate pass the other). The type is declared once, under the
// product's spelling; the other spelling names it too, so both stay valid and the two meet.
global using CQGAlgorithmicOrderDefinition = QUAREVIA.QUAREVIAAlgorithmicOrderDefinition;
global using CQGCondition = QUAREVIA.QUAREVIACondition;
global using CQGConstantVolumeBars = QUAREVIA.QUAREVIAConstantVolumeBars;
global using CQGCurrencyRates = QUAREVIA.QUAREVIACurrencyRates;
global using CQGCustomStudy = QUAREVIA.QUAREVIACustomStudy;
global using CQGDataSource = QUAREVIA.QUAREVIADataSource;
global using CQGExpression = QUAREVIA.QUAREVIAExpression;
global using CQGManualFill = QUAREVIA.QUAREVIAManualFill;
global using CQGPointAndFigureBars = QUAREVIA.QUAREVIAPointAndFigureBars;
global using CQGQuote = QUAREVIA.QUAREVIAQuote;
global using CQGSubMinuteBars = QUAREVIA.QUAREVIASubMinuteBars;
global using CQGYields = QUAREVIA.QUAREVIAYields;
