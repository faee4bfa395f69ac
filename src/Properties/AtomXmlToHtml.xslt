<?xml version="1.0" encoding="utf-8"?>
<!-- Shows an Atom 1.0 feed as an HTML page: the feed's title, then each entry's title linked to
     its link, its updated date, and its summary (or content). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:a="http://www.w3.org/2005/Atom" exclude-result-prefixes="a">
  <xsl:output method="html" indent="yes"/>

  <xsl:template match="/a:feed">
    <html>
      <head>
        <title><xsl:value-of select="a:title"/></title>
      </head>
      <body>
        <h1><xsl:value-of select="a:title"/></h1>
        <xsl:for-each select="a:entry">
          <div>
            <h2><a href="{a:link[not(@rel) or @rel='alternate']/@href}"><xsl:value-of select="a:title"/></a></h2>
            <p><xsl:value-of select="a:updated"/></p>
            <p>
              <xsl:choose>
                <xsl:when test="a:summary"><xsl:value-of select="a:summary"/></xsl:when>
                <xsl:otherwise><xsl:value-of select="a:content"/></xsl:otherwise>
              </xsl:choose>
            </p>
          </div>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
