/*
 * Internal interface with the same four members as IChromosom, though not derived from it.
 */
namespace valreza.DocumentClassifier.GeneticAlgorithm
{
    interface IIndividuum
    {
        double Bewertung();

        double BerechneTradeoff();

        double BewertungsZahl { get; set; }

        double TradeoffZahl { get; set; }
    }
}
