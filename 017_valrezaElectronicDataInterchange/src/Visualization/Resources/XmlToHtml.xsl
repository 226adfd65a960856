<?xml version="1.0" encoding="UTF-8"?>
<!-- Human readable form of an e-invoice XML (XSLT 1.0): every element with a text value, with its path. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:template match="/">
    <html>
      <head><meta charset="utf-8"/><title><xsl:value-of select="local-name(*)"/></title></head>
      <body>
        <h2><xsl:value-of select="local-name(*)"/></h2>
        <table border="1" cellspacing="0" cellpadding="2">
          <xsl:for-each select="//*[normalize-space(text()) and not(@mimeCode)]">
            <tr>
              <td><xsl:for-each select="ancestor-or-self::*[position() != last()]"><xsl:if test="position() &gt; 1">.</xsl:if><xsl:value-of select="local-name()"/></xsl:for-each></td>
              <td><xsl:value-of select="normalize-space(.)"/></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
