/*
 * Contract for the methods Bewertung and BerechneTradeoff, with settable double properties
 * BewertungsZahl and TradeoffZahl.
 */
namespace valreza.DocumentClassifier.GeneticAlgorithm.Chromosomen
{
    public interface IChromosom
    {
        double Bewertung();

        double BerechneTradeoff();

        double BewertungsZahl { get; set; }

        double TradeoffZahl { get; set; }
    }
}
