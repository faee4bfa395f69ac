<?xml version="1.0" encoding="utf-8"?>
<!-- Shows any XML document as an HTML page: each element's name, its attributes and its text,
     nested as in the source. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes"/>

  <xsl:template match="/">
    <html>
      <body>
        <xsl:apply-templates select="*"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="*">
    <div style="margin-left:1em">
      <b><xsl:value-of select="name()"/></b>
      <xsl:for-each select="@*">
        <xsl:text> </xsl:text>
        <i><xsl:value-of select="name()"/></i>="<xsl:value-of select="."/>"
      </xsl:for-each>
      <xsl:apply-templates select="*|text()[normalize-space()]"/>
    </div>
  </xsl:template>

  <xsl:template match="text()">
    <span><xsl:value-of select="."/></span>
  </xsl:template>
</xsl:stylesheet>
