<?xml version="1.0" encoding="UTF-8"?>
<!-- Plainest form of the compiled XRechnung CII Schematron (XSLT 1.0): two rules of EN 16931, reported as SVRL. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:svrl="http://purl.oclc.org/dsdl/svrl" xmlns:rsm="urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100" xmlns:ram="urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100">
  <xsl:output method="xml" indent="yes"/>
  <xsl:template match="/">
    <svrl:schematron-output title="XRechnung CII">
      <xsl:variable name="doc" select="rsm:CrossIndustryInvoice"/>
      <xsl:if test="not(normalize-space($doc/rsm:ExchangedDocument/ram:ID))">
        <svrl:failed-assert id="BR-02" flag="fatal" location="/rsm:CrossIndustryInvoice/rsm:ExchangedDocument">
          <svrl:text>[BR-02]-An Invoice shall have an Invoice number (BT-1).</svrl:text>
        </svrl:failed-assert>
      </xsl:if>
      <xsl:for-each select="$doc/rsm:SupplyChainTradeTransaction/ram:ApplicableHeaderTradeSettlement/ram:SpecifiedTradeSettlementHeaderMonetarySummation">
        <xsl:variable name="net" select="sum(ram:TaxBasisTotalAmount)"/>
        <xsl:variable name="vat" select="sum(ram:TaxTotalAmount[@currencyID = ../../ram:InvoiceCurrencyCode])"/>
        <xsl:if test="round(100 * ram:GrandTotalAmount) != round(100 * ($net + $vat))">
          <svrl:failed-assert id="BR-CO-15" flag="fatal" location="ram:SpecifiedTradeSettlementHeaderMonetarySummation">
            <svrl:text>[BR-CO-15]-Invoice total amount with VAT (BT-112) = Invoice total amount without VAT (BT-109) + Invoice total VAT amount (BT-110).</svrl:text>
          </svrl:failed-assert>
        </xsl:if>
      </xsl:for-each>
    </svrl:schematron-output>
  </xsl:template>
</xsl:stylesheet>
